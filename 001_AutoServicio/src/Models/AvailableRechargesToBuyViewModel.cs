/*
 * One purchasable recharge item. Quantity totals multiply its SITotalWTax unit price.
 */
namespace AutoServicio.Models
{
    public class AvailableRechargesToBuyViewModel
    {
        public int SalesItemId { get; set; }
        public string ShortName { get; set; }
        public string Description { get; set; }
        public decimal SITotalWTax { get; set; }
    }
}
