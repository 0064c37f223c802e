/*
 * Holds one product's stock and pricing data; its fields match the products table columns created
 * in the database tests, including VAT rate and critical stock level.
 */
namespace SelreTia.Models
{
    public class ProductModel
    {
        public int Id { get; set; }
        public string Barcode { get; set; }
        public string Name { get; set; }
        public string Category { get; set; }
        public string Unit { get; set; }
        public decimal VatRate { get; set; }
        public int CriticalStock { get; set; }
        public decimal BuyPrice { get; set; }
        public decimal SalePrice { get; set; }
        public int Stock { get; set; }
    }
}
