/*
 * Plain data holder for a customer: ids, name, person type id and Enumname.
 */
namespace AutoServicio.Models
{
    public class CustomerInfoViewModel
    {
        public int CustomerId { get; set; }

        public int PersonId { get; set; }

        public string Customername { get; set; }

        public short PersonTypeId { get; set; }

        public string Enumname { get; set; }
    }
}
