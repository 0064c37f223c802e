/*
 * Holds one customer's id, full name, phone, address and current balance.
 */
namespace SelreTia.Models
{
    public class CustomerModel
    {
        public int Id { get; set; }
        public string Fullname { get; set; }
        public string Phone { get; set; }
        public string Address { get; set; }
        public decimal Balance { get; set; }
    }
}
