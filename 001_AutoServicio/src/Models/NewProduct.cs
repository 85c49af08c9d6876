/*
 * Product entry made of an id, an image value and a description.
 */
namespace AutoServicio.Models
{
    public class NewProduct
    {
        public int NewProductId { get; set; }

        public string Image { get; set; }

        public string Description { get; set; }
    }
}
