/*
 * Fills the summary texts with counts of products, customers and suppliers, the total stock and
 * the cash balance. Each value comes from one scalar query on a single connection opened in
 * LoadReports.
 */
using SelreTia.Database;
using Microsoft.Data.Sqlite;
using System.Windows;

namespace SelreTia.Windows
{
    public partial class ReportsWindow : Window
    {
        public ReportsWindow()
        {
            InitializeComponent();
            LoadReports();
        }

        private void LoadReports()
        {
            using var connection = DatabaseManager.GetConnection();
            connection.Open();

            ProductCountText.Text = Scalar(connection, "SELECT COUNT(*) FROM products");
            StockCountText.Text = Scalar(connection, "SELECT IFNULL(SUM(stock),0) FROM products");
            CustomerCountText.Text = Scalar(connection, "SELECT COUNT(*) FROM customers");
            SupplierCountText.Text = Scalar(connection, "SELECT COUNT(*) FROM suppliers");

            // Gider rows count as negative and all other types as positive, so Gelir 500 and Gider
            // 120 give 380. IFNULL yields 0 for an empty table.
            decimal cash = decimal.Parse(Scalar(connection, "SELECT IFNULL(SUM(CASE WHEN type='Gider' THEN -amount ELSE amount END),0) FROM cash_transactions"));
            CashTotalText.Text = $"₺{cash}";
        }

        /// <summary>
        /// Returns the first column of the first row as text, or 0 when the result is null.
        /// </summary>
        private string Scalar(SqliteConnection connection, string sql)
        {
            var command = connection.CreateCommand();
            command.CommandText = sql;
            return command.ExecuteScalar()?.ToString() ?? "0";
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e) => Close();
    }
}
