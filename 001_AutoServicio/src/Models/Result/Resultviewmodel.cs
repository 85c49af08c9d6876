namespace AutoServicio.Models.Result
{
    /// <summary>
    /// Clase base para <see cref="Resultviewmodel"/>.
    /// </summary>
    public class Resultviewmodel
    {
        /// <summary>
        /// Generic result for card operations, with an authorisation code where one applies.
        /// </summary>
        public string Message { get; set; }

        public bool Success { get; set; }

        public int PersonAccountId { get; set; }

        public string AuthorizationCode { get; set; }
    }
}
