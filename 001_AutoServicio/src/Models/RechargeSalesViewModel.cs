/*
 * Data for buying a recharge sales item for a subscription with a saved card. Unlike the decimal
 * amounts in the other models, the total here is a double.
 */
namespace AutoServicio.Models
{
    public class RechargeSalesViewModel
    {
        public int SalesItemId { get; set; }

        public int BillingAccountId { get; set; }

        public int SubscriptionId { get; set; }

        public int PersonAccountId { get; set; }

        public int CustomerId { get; set; }

        public int Quantity { get; set; }

        public string LastDigits { get; set; }

        public string Userid { get; set; }

        public string Username { get; set; }

        public string Email { get; set; }

        public string SalesitemDesc { get; set; }

        public double Total { get; set; }

        public string CurrencyDesc { get; set; }

        public string Origin { get; set; }
    }
}
