/*
 * Registration form data. ValidationUser requires an email, a ConfirmPassword equal to Password,
 * and ConfirmConditions set to true.
 */
namespace AutoServicio.Models
{
    /// <summary>
    /// Clase base para <see cref="RegisterViewModel"/>.
    /// </summary>
    public class RegisterViewModel
    {
        public string Email { get; set; }

        public string Password { get; set; }

        public string ConfirmPassword { get; set; }

        public string Firstname { get; set; }

        public string Lastname { get; set; }

        public string DocumentNumber { get; set; }

        /// <summary>
        /// The document type is held as a byte code; this class gives no names for the codes.
        /// </summary>
        public byte DocumentType { get; set; }

        public string Origin { get; set; }

        public bool ConfirmConditions { get; set; }

        public bool IsCustomer { get; set; }
    }
}
