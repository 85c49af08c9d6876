/*
 * Pairs a numeric bank id with its display description.
 */
namespace AutoServicio.Models
{
   public class BankViewModel
    {
        public short BankId { get; set; }
        public string Description { get; set; }
    }
}
