namespace AutoServicio.Models
{
    /// <summary>
    /// Clase para realizar el proceso de cambio de contrasena
    /// </summary>
    public class ForgotPasswordViewModel
    {
        /// <summary>
        /// Only field needed to start password recovery.
        /// </summary>
        public string Email { get; set; }
    }
}
