/*
 * Saved card data for a person. The expiration date is derived from the month and year, and
 * FluentValidationPersonAccountUpdate validates NickName and SecurityCode.
 */
namespace AutoServicio.Models
{
    /// <summary>
    /// Clase base para PersonAccount.
    /// </summary>
    public class PersonAccountViewModel
    {
        public int PersonAccountId { get; set; }

        public int PersonId { get; set; }

        public string NickName { get; set; }

        public string EnumName { get; set; }

        public string PersonAccountStatus { get; set; }

        public short BankId { get; set; }

        public string PlainTextAccountNumber { get; set; }

        public byte ExpMonth { get; set; }

        public string CredicardType { get; set; }
        public short ExpYear { get; set; }

        /// <summary>
        /// The "00" format sets a minimum of two digits without truncating. Month 3 with year 27
        /// gives "03/27", while a four-digit year is printed in full after the slash.
        /// </summary>
        public string ExpirationDate => $"{ExpMonth:00}/{ExpYear:00}";

        public string LastDigits { get; set; }

        public string SecurityCode { get; set; }

        public string Username { get; set; }

        public string CustomerName { get; set; }

        public string UserId { get; set; }

        public string Origin { get; set; }

        public string Desing { get; set; }
    }
}
