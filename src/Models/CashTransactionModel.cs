/*
 * Holds one cash movement: its type, payment type, amount, description and creation time, the last
 * kept as text.
 */
namespace SelreTia.Models
{
    public class CashTransactionModel
    {
        public int Id { get; set; }
        public string Type { get; set; }
        public string PaymentType { get; set; }
        public decimal Amount { get; set; }
        public string Description { get; set; }
        public string CreatedAt { get; set; }
    }
}
