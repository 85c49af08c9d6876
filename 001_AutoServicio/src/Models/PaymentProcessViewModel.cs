/*
 * Data for one payment: the amount and currency, the billing account and customer, the saved card
 * (person account id, last four digits, expiry text), external channel credentials, the acting
 * user, the customer's name and email, and two origin fields.
 */
namespace AutoServicio.Models
{
    public class PaymentProcessViewModel
    {
        public decimal Amount { get; set; }

        public int BillingAccountId { get; set; }

        public int CustomerId { get; set; }

        public int PersonAccountId { get; set; }

        public string LastFourDigits { get; set; }

        public string ExpirationDate { get; set; }

        public string PaymentOrigin { get; set; }

        public string ExternalChannelUserName { get; set; }

        public string ExternalChannelPassword { get; set; }

        public string UserId { get; set; }

        public string Username { get; set; }

        public string CustomerName { get; set; }

        public string Email { get; set; }

        public string CurrencyDesc { get; set; }

        public string Origin { get; set; }
    }
}
