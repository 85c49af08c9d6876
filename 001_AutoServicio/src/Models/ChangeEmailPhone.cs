/*
 * Data for changing the email or phone of a billing account's person, along with the acting user.
 */
namespace AutoServicio.Models
{
    public class ChangeEmailPhone
    {
        public int BillingAccountId { get; set; }

        public int PersonId { get; set; }

        public string EmailDesc { get; set; }

        public string PhoneNumber { get; set; }

        public string EnumPhoneType { get; set; }

        /// <summary>
        /// A new instance starts as not default and active unless the caller overrides these
        /// values.
        /// </summary>
        public bool? IsDefault { get; set; } = false;

        public bool? Status { get; set; } = true;

        public string UserId { get; set; }

        public string Username { get; set; }
    }
}
