/*
 * Cash ledger window that lists every cash transaction newest first and records new income or
 * expense entries. LoadData rereads the whole table each time, rebuilding the grid, the running
 * balance and the transaction count. SaveButton_Click inserts one row and then calls LoadData, so
 * the view always reflects the table.
 */
using System.Collections.Generic;
using System.Windows;
using Microsoft.Data.Sqlite;
using SelreTia.Database;
using SelreTia.Models;

namespace SelreTia.Windows;

public partial class CashWindow : Window
{
    public CashWindow()
    {
        InitializeComponent();
        LoadData();
    }

    private void LoadData()
    {
        var list = new List<CashTransactionModel>();
        // The balance is computed here from all rows rather than read from a stored total.
        decimal total = 0;

        using var connection = DatabaseManager.GetConnection();
        connection.Open();

        var command = connection.CreateCommand();
        command.CommandText = "SELECT id,type,payment_type,amount,description,created_at FROM cash_transactions ORDER BY id DESC";

        using var reader = command.ExecuteReader();

        while (reader.Read())
        {
            // Null text columns become empty strings and a null amount becomes 0, so those rows
            // still load.
            var type = reader.IsDBNull(1) ? "" : reader.GetString(1);
            var amount = reader.IsDBNull(3) ? 0 : reader.GetDecimal(3);

            // Only the exact type "Gider" subtracts; any other type, including an empty one, adds.
            // For example, a Gelir of 100 and a Gider of 30 give Kasa: ₺70.
            if (type == "Gider")
                total -= amount;
            else
                total += amount;

            list.Add(new CashTransactionModel
            {
                Id = reader.GetInt32(0),
                Type = type,
                PaymentType = reader.IsDBNull(2) ? "" : reader.GetString(2),
                Amount = amount,
                Description = reader.IsDBNull(4) ? "" : reader.GetString(4),
                CreatedAt = reader.IsDBNull(5) ? "" : reader.GetString(5)
            });
        }

        CashGrid.ItemsSource = list;
        TotalText.Text = $"Kasa: ₺{total}";
        InfoText.Text = $"Toplam işlem: {list.Count}";
    }

    private void SaveButton_Click(object sender, RoutedEventArgs e)
    {
        // If parsing fails, amount stays 0, so non-numeric text falls into the invalid-amount
        // check below. Parsing uses the current culture's number format.
        decimal.TryParse(AmountBox.Text, out var amount);

        if (amount <= 0)
        {
            MessageBox.Show("Tutar geçersiz.");
            return;
        }

        // If nothing is selected, the type defaults to "Gelir" and the payment type to "Nakit".
        var type = (TypeBox.SelectedItem as System.Windows.Controls.ComboBoxItem)?.Content?.ToString() ?? "Gelir";
        var payment = (PaymentBox.SelectedItem as System.Windows.Controls.ComboBoxItem)?.Content?.ToString() ?? "Nakit";

        using var connection = DatabaseManager.GetConnection();
        connection.Open();

        var command = connection.CreateCommand();
        // SQLite sets created_at to the local time as text, which LoadData reads back as a string.
        command.CommandText = @"INSERT INTO cash_transactions(type,payment_type,amount,description,created_at)
              VALUES($type,$payment,$amount,$desc,datetime('now','localtime'))";

        command.Parameters.AddWithValue("$type", type);
        command.Parameters.AddWithValue("$payment", payment);
        command.Parameters.AddWithValue("$amount", amount);
        command.Parameters.AddWithValue("$desc", DescriptionBox.Text.Trim());

        command.ExecuteNonQuery();

        AmountBox.Clear();
        DescriptionBox.Clear();
        LoadData();
    }

    private void CloseButton_Click(object sender, RoutedEventArgs e) => Close();
}
