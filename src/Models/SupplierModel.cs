/*
 * Holds one supplier's id, name, phone number and address.
 */
namespace SelreTia.Models
{
    public class SupplierModel
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Phone { get; set; }
        public string Address { get; set; }
    }
}
