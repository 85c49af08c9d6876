namespace AutoServicio.Models
{
    /// <summary>
    /// Clase base para <see cref="ContractedServicesViewModel"/>.
    /// </summary>
    public class ContractedServicesViewModel
    {
        /// <summary>
        /// One contracted service line with how many units the customer holds.
        /// </summary>
        public int ServiceId { get; set; }

        public string Description { get; set; }

        public int Quantity { get; set; }

        public string EnumName { get; set; }
    }
}
