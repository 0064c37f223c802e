/*
 * Lists suppliers and adds new ones to the suppliers table. The grid is filled in the constructor
 * and reloaded after each insert. The insert stores the trimmed name, phone and address and then
 * clears the three inputs.
 */
using System.Collections.Generic;
using System.Windows;
using SelreTia.Database;
using SelreTia.Models;
using Microsoft.Data.Sqlite;

namespace SelreTia.Windows
{
    public partial class SuppliersWindow : Window
    {
        public SuppliersWindow()
        {
            InitializeComponent();
            LoadSuppliers();
        }

        private void LoadSuppliers()
        {
            var list = new List<SupplierModel>();

            using var conn = DatabaseManager.GetConnection();
            conn.Open();

            var cmd = conn.CreateCommand();
            // Newest suppliers come first, by descending id.
            cmd.CommandText = "SELECT id,name,phone,address FROM suppliers ORDER BY id DESC";

            using var r = cmd.ExecuteReader();

            while (r.Read())
            {
                // Phone and address are nullable columns, so NULLs become empty strings; name is
                // NOT NULL and is read directly.
                list.Add(new SupplierModel
                {
                    Id = r.GetInt32(0),
                    Name = r.GetString(1),
                    Phone = r.IsDBNull(2) ? "" : r.GetString(2),
                    Address = r.IsDBNull(3) ? "" : r.GetString(3)
                });
            }

            SuppliersGrid.ItemsSource = list;
        }

        private void SaveButton_Click(object sender, RoutedEventArgs e)
        {
            // Only the name is required, matching its NOT NULL column. Empty phone and address are
            // stored as empty strings, not NULL.
            if (string.IsNullOrWhiteSpace(NameBox.Text))
            {
                MessageBox.Show("Firma adı boş olamaz.");
                return;
            }

            using var conn = DatabaseManager.GetConnection();
            conn.Open();

            var cmd = conn.CreateCommand();

            cmd.CommandText = @"
INSERT INTO suppliers(name,phone,address)
VALUES($name,$phone,$address)
";

            cmd.Parameters.AddWithValue("$name", NameBox.Text.Trim());
            cmd.Parameters.AddWithValue("$phone", PhoneBox.Text.Trim());
            cmd.Parameters.AddWithValue("$address", AddressBox.Text.Trim());

            cmd.ExecuteNonQuery();

            NameBox.Clear();
            PhoneBox.Clear();
            AddressBox.Clear();

            // Reloading re-queries the table rather than appending the new row, so the order and
            // ids shown come from the database.
            LoadSuppliers();
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
