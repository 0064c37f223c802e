/*
 * Lists products in a grid filtered by a search keyword, and edits them through one form that
 * either inserts a new row or updates the selected one. The field selectedProductId ties the parts
 * together. Zero means the form holds a new product; a grid selection sets it to that row's id and
 * fills the form, and ClearForm sets it back to zero. After a save or a delete the form is cleared
 * and the grid is reloaded with the current search text. Each database method opens its own
 * connection from DatabaseManager and disposes it when the method returns.
 */
using SelreTia.Database;
using SelreTia.Models;
using Microsoft.Data.Sqlite;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace SelreTia.Windows
{
    public partial class ProductsWindow : Window
    {
        /// <summary>
        /// Id of the product being edited, or zero when the form describes a new product;
        /// SaveButton_Click chooses UPDATE or INSERT from it.
        /// </summary>
        private int selectedProductId = 0;

        public ProductsWindow()
        {
            InitializeComponent();
            LoadProducts("");
        }

        /// <summary>
        /// Replaces the grid's item list with products whose name, barcode or category contains the
        /// keyword, highest id first.
        /// </summary>
        private void LoadProducts(string keyword)
        {
            List<ProductModel> products = new();

            using var connection = DatabaseManager.GetConnection();
            connection.Open();

            var command = connection.CreateCommand();

            command.CommandText = @"SELECT id, barcode, name, category, unit, vat_rate, critical_stock, buy_price, sale_price, stock
              FROM products
              WHERE name LIKE $keyword OR barcode LIKE $keyword OR category LIKE $keyword
              ORDER BY id DESC";

            // The keyword is wrapped in % so it matches anywhere in the text. An empty keyword
            // gives %%, which matches any row where one of the three columns is non-null. A % or _
            // typed into the search box acts as a wildcard too.
            command.Parameters.AddWithValue("$keyword", "%" + keyword + "%");

            using var reader = command.ExecuteReader();

            while (reader.Read())
            {
                // NULL columns become empty text, zero or the unit Adet, so the grid and the edit
                // form get no null values for these fields; the id in column 0 is read without a
                // NULL check.
                products.Add(new ProductModel
                {
                    Id = reader.GetInt32(0),
                    Barcode = reader.IsDBNull(1) ? "" : reader.GetString(1),
                    Name = reader.IsDBNull(2) ? "" : reader.GetString(2),
                    Category = reader.IsDBNull(3) ? "" : reader.GetString(3),
                    Unit = reader.IsDBNull(4) ? "Adet" : reader.GetString(4),
                    VatRate = reader.IsDBNull(5) ? 0 : reader.GetDecimal(5),
                    CriticalStock = reader.IsDBNull(6) ? 0 : reader.GetInt32(6),
                    BuyPrice = reader.IsDBNull(7) ? 0 : reader.GetDecimal(7),
                    SalePrice = reader.IsDBNull(8) ? 0 : reader.GetDecimal(8),
                    Stock = reader.IsDBNull(9) ? 0 : reader.GetInt32(9)
                });
            }

            ProductsGrid.ItemsSource = products;
        }

        private void SaveButton_Click(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrWhiteSpace(NameBox.Text))
            {
                MessageBox.Show("Ürün adı boş olamaz.");
                return;
            }

            // A failed parse leaves the value at zero, so an empty or non-numeric box saves as 0.
            // Parsing follows the current culture, matching the ToString calls that filled these
            // boxes on selection.
            decimal.TryParse(BuyPriceBox.Text, out decimal buyPrice);
            decimal.TryParse(SalePriceBox.Text, out decimal salePrice);
            decimal.TryParse(VatRateBox.Text, out decimal vatRate);
            int.TryParse(StockBox.Text, out int stock);
            int.TryParse(CriticalStockBox.Text, out int criticalStock);

            // Falls back to Adet when no unit item is selected or its content is null, the same
            // default LoadProducts uses for a NULL unit.
            string unit = "Adet";
            if (UnitBox.SelectedItem is ComboBoxItem selectedItem)
                unit = selectedItem.Content?.ToString() ?? "Adet";

            using var connection = DatabaseManager.GetConnection();
            connection.Open();

            var command = connection.CreateCommand();

            if (selectedProductId == 0)
            {
                command.CommandText = @"INSERT INTO products(barcode,name,category,unit,vat_rate,critical_stock,buy_price,sale_price,stock)
                  VALUES($barcode,$name,$category,$unit,$vat_rate,$critical_stock,$buy_price,$sale_price,$stock)";
            }
            else
            {
                command.CommandText = @"UPDATE products SET barcode=$barcode,name=$name,category=$category,unit=$unit,
                  vat_rate=$vat_rate,critical_stock=$critical_stock,buy_price=$buy_price,
                  sale_price=$sale_price,stock=$stock WHERE id=$id";

                // Only the UPDATE takes $id; the parameters below are shared by both statements.
                command.Parameters.AddWithValue("$id", selectedProductId);
            }

            command.Parameters.AddWithValue("$barcode", BarcodeBox.Text.Trim());
            command.Parameters.AddWithValue("$name", NameBox.Text.Trim());
            command.Parameters.AddWithValue("$category", CategoryBox.Text.Trim());
            command.Parameters.AddWithValue("$unit", unit);
            command.Parameters.AddWithValue("$vat_rate", vatRate);
            command.Parameters.AddWithValue("$critical_stock", criticalStock);
            command.Parameters.AddWithValue("$buy_price", buyPrice);
            command.Parameters.AddWithValue("$sale_price", salePrice);
            command.Parameters.AddWithValue("$stock", stock);

            command.ExecuteNonQuery();

            // Must run before ClearForm, which resets selectedProductId to zero and would make
            // every message read as an insert.
            MessageBox.Show(selectedProductId == 0 ? "Ürün eklendi." : "Ürün güncellendi.");

            ClearForm();
            LoadProducts(SearchBox.Text.Trim());
        }

        private void ProductsGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // ClearForm sets SelectedItem to null, which can raise this event again; the pattern
            // check skips that case so the cleared form is not refilled.
            if (ProductsGrid.SelectedItem is ProductModel product)
            {
                selectedProductId = product.Id;

                BarcodeBox.Text = product.Barcode;
                NameBox.Text = product.Name;
                CategoryBox.Text = product.Category;
                VatRateBox.Text = product.VatRate.ToString();
                CriticalStockBox.Text = product.CriticalStock.ToString();
                BuyPriceBox.Text = product.BuyPrice.ToString();
                SalePriceBox.Text = product.SalePrice.ToString();
                StockBox.Text = product.Stock.ToString();

                SelectUnit(product.Unit);

                SaveButton.Content = "ÜRÜNÜ GÜNCELLE";
            }
        }

        /// <summary>
        /// Selects the first UnitBox item whose content text equals the unit; a unit matching no
        /// item selects index 0.
        /// </summary>
        private void SelectUnit(string unit)
        {
            for (int i = 0; i < UnitBox.Items.Count; i++)
            {
                if (UnitBox.Items[i] is ComboBoxItem item &&
                    item.Content?.ToString() == unit)
                {
                    UnitBox.SelectedIndex = i;
                    return;
                }
            }

            UnitBox.SelectedIndex = 0;
        }

        private void DeleteProduct_Click(object sender, RoutedEventArgs e)
        {
            if (sender is not Button button)
                return;

            // The product to delete is taken from the button's DataContext, which is the row's
            // item when the button sits inside a grid row; any other sender or context is ignored.
            if (button.DataContext is not ProductModel product)
                return;

            var result = MessageBox.Show(
                $"{product.Name} silinsin mi?",
                "Ürün Sil",
                MessageBoxButton.YesNo,
                MessageBoxImage.Warning);

            if (result != MessageBoxResult.Yes) return;

            using var connection = DatabaseManager.GetConnection();
            connection.Open();

            var command = connection.CreateCommand();
            command.CommandText = "DELETE FROM products WHERE id=$id";
            command.Parameters.AddWithValue("$id", product.Id);

            command.ExecuteNonQuery();

            // The form is cleared even when it held a different product, so selectedProductId does
            // not keep pointing at the deleted row.
            ClearForm();
            LoadProducts(SearchBox.Text.Trim());
        }

        private void SearchBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            LoadProducts(SearchBox.Text.Trim());
        }

        private void ClearButton_Click(object sender, RoutedEventArgs e)
        {
            ClearForm();
        }

        /// <summary>
        /// Returns the form to new-product mode: id zero, empty fields, the first unit, and
        /// prefilled VAT rate and critical stock values.
        /// </summary>
        private void ClearForm()
        {
            selectedProductId = 0;
            BarcodeBox.Clear();
            NameBox.Clear();
            CategoryBox.Clear();
            UnitBox.SelectedIndex = 0;
            VatRateBox.Text = "20";
            CriticalStockBox.Text = "5";
            BuyPriceBox.Clear();
            SalePriceBox.Clear();
            StockBox.Clear();
            SaveButton.Content = "ÜRÜNÜ KAYDET";
            ProductsGrid.SelectedItem = null;
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e) => Close();
    }
}
