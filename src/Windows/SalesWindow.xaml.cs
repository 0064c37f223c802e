/*
 * Runs a point-of-sale screen with a product list filtered by name or barcode, an in-memory cart
 * filled by double-clicking products, and payment buttons that record the sale. The cart list is
 * the shared state, and RefreshCart redraws the cart display and total from it after each change.
 * CompleteSale writes the stock decrements, an income cash transaction and a sales row in one
 * transaction. It then empties the cart and reloads the products so the shown stock reflects the
 * sale.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using SelreTia.Database;
using SelreTia.Models;
using Microsoft.Data.Sqlite;

namespace SelreTia.Windows
{
    public partial class SalesWindow : Window
    {
        /// <summary>
        /// Items chosen for the current sale, at most one line per product id; nothing is written
        /// to the database until CompleteSale.
        /// </summary>
        private readonly List<SaleCartItem> cart = new();

        public SalesWindow()
        {
            InitializeComponent();
            LoadProducts("");
            LoadQuickButtons();
        }

        /// <summary>
        /// Same columns and NULL defaults as the product management list, but without category
        /// matching and sorted by name.
        /// </summary>
        private void LoadProducts(string keyword)
        {
            List<ProductModel> products = new();

            using var connection = DatabaseManager.GetConnection();
            connection.Open();

            var command = connection.CreateCommand();

            command.CommandText = @"SELECT id, barcode, name, category, unit, vat_rate, critical_stock, buy_price, sale_price, stock
              FROM products
              WHERE name LIKE $keyword OR barcode LIKE $keyword
              ORDER BY name ASC";

            // Wrapping in % makes the keyword match anywhere; an empty keyword lists every product
            // with a non-null name or barcode.
            command.Parameters.AddWithValue("$keyword", "%" + keyword + "%");

            using var reader = command.ExecuteReader();

            while (reader.Read())
            {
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

        private void LoadQuickButtons()
        {
            QuickButtonsPanel.Children.Clear();

            for (int i = 1; i <= 10; i++)
            {
                var btn = new Button
                {
                    Content = $"+ Tuş {i}",
                    Width = 110,
                    Height = 50,
                    Margin = new Thickness(0, 0, 10, 10),
                    Background = new SolidColorBrush(Color.FromRgb(31, 41, 55)),
                    Foreground = Brushes.White,
                    BorderThickness = new Thickness(0),
                    FontWeight = FontWeights.Bold,
                    Cursor = Cursors.Hand
                };

                QuickButtonsPanel.Children.Add(btn);
            }
        }

        private void SearchBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            LoadProducts(SearchBox.Text.Trim());
        }

        private void ProductsGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (ProductsGrid.SelectedItem is ProductModel product)
                AddToCart(product);
        }

        /// <summary>
        /// Adds one unit of the product, or raises an existing line's quantity by one, as long as
        /// the cart quantity stays within the product's Stock value as loaded in the grid.
        /// </summary>
        private void AddToCart(ProductModel product)
        {
            if (product.Stock <= 0)
            {
                MessageBox.Show("Bu ürünün stoğu yok.");
                return;
            }

            var existing = cart.Find(x => x.ProductId == product.Id);

            if (existing != null)
            {
                // Example: with Stock 3 and the line already at 3, the click is refused; with the
                // line at 2, it becomes 3.
                if (existing.Quantity >= product.Stock)
                {
                    MessageBox.Show("Stoktan fazla eklenemez.");
                    return;
                }

                existing.Quantity += 1;
            }
            else
            {
                // The sale price is captured when the line is created, so later additions of the
                // same product keep using this price.
                cart.Add(new SaleCartItem
                {
                    ProductId = product.Id,
                    Name = product.Name,
                    Quantity = 1,
                    Price = product.SalePrice
                });
            }

            RefreshCart();
        }

        /// <summary>
        /// Rebuilds the cart display from scratch and sums each item's Total into the shown total.
        /// </summary>
        private void RefreshCart()
        {
            CartList.Items.Clear();

            decimal total = 0;

            foreach (var item in cart)
            {
                total += item.Total;
                CartList.Items.Add($"{item.Name} | Adet: {item.Quantity} | ₺{item.Total}");
            }

            TotalText.Text = $"Toplam: ₺{total}";
        }

        private void CashPayment_Click(object sender, RoutedEventArgs e) => CompleteSale("Nakit");
        private void CardPayment_Click(object sender, RoutedEventArgs e) => CompleteSale("Kart");
        private void TransferPayment_Click(object sender, RoutedEventArgs e) => CompleteSale("Havale");

        private void CreditPayment_Click(object sender, RoutedEventArgs e)
        {
            MessageBox.Show("Veresiye müşteri seçme modülü sonraki güncellemede aktif edilecek.");
        }

        private void CompleteSale(string paymentType)
        {
            if (cart.Count == 0)
            {
                MessageBox.Show("Sepet boş.");
                return;
            }

            // The total is summed inside the stock loop and then written, unchanged, to both the
            // cash transaction and the sales row.
            decimal total = 0;

            using var connection = DatabaseManager.GetConnection();
            connection.Open();

            // All three kinds of write share this transaction, so a failure in any of them rolls
            // back the stock decrements as well.
            using var transaction = connection.BeginTransaction();

            try
            {
                foreach (var item in cart)
                {
                    total += item.Total;

                    var stockCommand = connection.CreateCommand();
                    // Each command must be given the transaction explicitly, because
                    // Microsoft.Data.Sqlite rejects commands on a connection with a pending
                    // transaction unless they are attached to it.
                    stockCommand.Transaction = transaction;
                    // The decrement is applied to the stored stock, not the grid value, so the
                    // stored value drops by the quantity sold even if it changed after the grid
                    // was loaded.
                    stockCommand.CommandText = "UPDATE products SET stock = stock - $quantity WHERE id = $id";
                    stockCommand.Parameters.AddWithValue("$quantity", item.Quantity);
                    stockCommand.Parameters.AddWithValue("$id", item.ProductId);
                    stockCommand.ExecuteNonQuery();
                }

                var cashCommand = connection.CreateCommand();
                cashCommand.Transaction = transaction;
                cashCommand.CommandText = @"INSERT INTO cash_transactions(type,payment_type,amount,description,created_at)
                  VALUES('Gelir',$payment,$amount,'Ürün satışı',datetime('now','localtime'))";
                cashCommand.Parameters.AddWithValue("$payment", paymentType);
                cashCommand.Parameters.AddWithValue("$amount", total);
                cashCommand.ExecuteNonQuery();

                var saleCommand = connection.CreateCommand();
                saleCommand.Transaction = transaction;
                saleCommand.CommandText = @"INSERT INTO sales(total,payment_type,customer_id,created_at)
                  VALUES($total,$payment,NULL,datetime('now','localtime'))";
                saleCommand.Parameters.AddWithValue("$total", total);
                saleCommand.Parameters.AddWithValue("$payment", paymentType);
                saleCommand.ExecuteNonQuery();

                transaction.Commit();

                // The cart is emptied and the product list reloaded only after a successful
                // commit.
                MessageBox.Show($"{paymentType} satış tamamlandı.");
                cart.Clear();
                RefreshCart();
                LoadProducts("");
            }
            catch
            {
                // The cart is left unchanged on failure, so the same sale can be tried again.
                transaction.Rollback();
                MessageBox.Show("Satış sırasında hata oluştu.");
            }
        }

        private void ClearCart_Click(object sender, RoutedEventArgs e)
        {
            // Empties only the in-memory cart; no stock or database change is involved.
            cart.Clear();
            RefreshCart();
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e) => Close();
    }
}
