/*
 * Customer window that lists customers, adds new ones, and records debts and payments for the
 * customer chosen in the grid. Each customer's balance is the sum of their signed rows in
 * customer_transactions. Selecting a row stores its id in selectedCustomerId and fills the edit
 * boxes, and AddTransaction needs that id. Every change reloads the whole list.
 */
using System.Collections.Generic;
using System.Windows;
using Microsoft.Data.Sqlite;
using Microsoft.VisualBasic;
using SelreTia.Database;
using SelreTia.Models;

namespace SelreTia.Windows;

public partial class CustomersWindow : Window
{
    /// <summary>
    /// 0 means no customer has been chosen. This code never resets it, so after a reload it still
    /// holds the last chosen id.
    /// </summary>
    private int selectedCustomerId = 0;

    public CustomersWindow()
    {
        InitializeComponent();
        LoadCustomers();
    }

    private void LoadCustomers()
    {
        var list = new List<CustomerModel>();

        using var connection = DatabaseManager.GetConnection();
        connection.Open();

        var command = connection.CreateCommand();
        command.CommandText = "SELECT id,fullname,phone,address FROM customers ORDER BY id DESC";

        using var reader = command.ExecuteReader();

        while (reader.Read())
        {
            var id = reader.GetInt32(0);

            list.Add(new CustomerModel
            {
                Id = id,
                Fullname = reader.GetString(1),
                Phone = reader.IsDBNull(2) ? "" : reader.GetString(2),
                Address = reader.IsDBNull(3) ? "" : reader.GetString(3),
                Balance = GetBalance(id)
            });
        }

        CustomersGrid.ItemsSource = list;
    }

    /// <summary>
    /// Debts are stored as positive amounts and payments as negative ones. For example, a 500 Borç
    /// and a 200 Ödeme sum to a balance of 300.
    /// </summary>
    private decimal GetBalance(int id)
    {
        using var connection = DatabaseManager.GetConnection();
        connection.Open();

        var command = connection.CreateCommand();
        // IFNULL makes a customer with no transactions come back as 0 instead of null.
        command.CommandText = "SELECT IFNULL(SUM(amount),0) FROM customer_transactions WHERE customer_id=$id";
        command.Parameters.AddWithValue("$id", id);

        // The scalar is converted through its string form and parsed as a decimal.
        return decimal.Parse(command.ExecuteScalar()?.ToString() ?? "0");
    }

    /// <summary>
    /// Always inserts a new row, because selectedCustomerId is not used here. Selecting a customer
    /// only fills the boxes.
    /// </summary>
    private void SaveButton_Click(object sender, RoutedEventArgs e)
    {
        if (string.IsNullOrWhiteSpace(NameBox.Text))
        {
            MessageBox.Show("Müşteri adı boş olamaz.");
            return;
        }

        using var connection = DatabaseManager.GetConnection();
        connection.Open();

        var command = connection.CreateCommand();
        command.CommandText = "INSERT INTO customers(fullname,phone,address) VALUES($name,$phone,$address)";
        command.Parameters.AddWithValue("$name", NameBox.Text.Trim());
        command.Parameters.AddWithValue("$phone", PhoneBox.Text.Trim());
        command.Parameters.AddWithValue("$address", AddressBox.Text.Trim());

        command.ExecuteNonQuery();

        NameBox.Clear();
        PhoneBox.Clear();
        AddressBox.Clear();

        LoadCustomers();
    }

    private void CustomersGrid_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
    {
        // If the selection clears, as it can when ItemsSource is replaced, the boxes and the
        // stored id are left as they were.
        if (CustomersGrid.SelectedItem is CustomerModel customer)
        {
            selectedCustomerId = customer.Id;
            NameBox.Text = customer.Fullname;
            PhoneBox.Text = customer.Phone;
            AddressBox.Text = customer.Address;
        }
    }

    /// <summary>
    /// The sign decides the stored amount: Borç saves it as positive and Ödeme as negative, which
    /// is what GetBalance sums.
    /// </summary>
    private void DebtButton_Click(object sender, RoutedEventArgs e) => AddTransaction("Borç", 1);
    private void PaymentButton_Click(object sender, RoutedEventArgs e) => AddTransaction("Ödeme", -1);

    private void AddTransaction(string type, int sign)
    {
        if (selectedCustomerId == 0)
        {
            MessageBox.Show("Önce müşteri seç.");
            return;
        }

        var input = Interaction.InputBox(type + " tutarı:", type, "0");
        // A cancelled or non-numeric entry leaves amount at 0 and returns below without a message.
        decimal.TryParse(input, out var amount);

        if (amount <= 0)
            return;

        using var connection = DatabaseManager.GetConnection();
        connection.Open();

        var command = connection.CreateCommand();
        command.CommandText = @"INSERT INTO customer_transactions(customer_id,type,description,amount,created_at)
              VALUES($cid,$type,$desc,$amount,datetime('now','localtime'))";

        command.Parameters.AddWithValue("$cid", selectedCustomerId);
        command.Parameters.AddWithValue("$type", type);
        // The transaction type is also used as its description.
        command.Parameters.AddWithValue("$desc", type);
        command.Parameters.AddWithValue("$amount", amount * sign);

        command.ExecuteNonQuery();

        LoadCustomers();
    }

    private void CloseButton_Click(object sender, RoutedEventArgs e) => Close();
}
