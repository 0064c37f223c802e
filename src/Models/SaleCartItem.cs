/*
 * One cart line; Total is recomputed on every read, e.g. 3 × 2.50 gives 7.50.
 */
namespace SelreTia.Models
{
    public class SaleCartItem
    {
        public int ProductId { get; set; }
        public string Name { get; set; }
        public int Quantity { get; set; }
        public decimal Price { get; set; }

        public decimal Total => Quantity * Price;
    }
}
