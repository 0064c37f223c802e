/*
 * Lists user accounts and adds new ones to the users table. The constructor fills the grid once.
 * Each successful save inserts a row with active set to 1, clears the inputs and reloads the whole
 * list, so after an insert the grid matches the table.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using SelreTia.Database;
using Microsoft.Data.Sqlite;

namespace SelreTia.Windows
{
    public partial class SettingsWindow : Window
    {
        public SettingsWindow()
        {
            InitializeComponent();
            LoadUsers();
        }

        private void LoadUsers()
        {
            var list = new List<UserRow>();

            using var conn = DatabaseManager.GetConnection();
            conn.Open();

            var cmd = conn.CreateCommand();
            // Newest accounts come first, since AUTOINCREMENT ids only grow.
            cmd.CommandText = "SELECT id,username,role,active FROM users ORDER BY id DESC";

            using var r = cmd.ExecuteReader();

            while (r.Read())
            {
                // Any active value other than 1, such as 0, is shown as 'Hayır'.
                list.Add(new UserRow
                {
                    Id = r.GetInt32(0),
                    Username = r.GetString(1),
                    Role = r.GetString(2),
                    Active = r.GetInt32(3) == 1 ? "Evet" : "Hayır"
                });
            }

            UsersGrid.ItemsSource = list;
        }

        private void SaveButton_Click(object sender, RoutedEventArgs e)
        {
            // The check runs on untrimmed text but rejects whitespace-only input, so the trimmed
            // values stored below are never empty.
            if (string.IsNullOrWhiteSpace(UsernameBox.Text) ||
                string.IsNullOrWhiteSpace(PasswordBox.Text))
            {
                MessageBox.Show("Kullanıcı adı ve şifre boş olamaz.");
                return;
            }

            // Falls back to 'Kasiyer' when nothing is selected or the item has no content.
            string role = (RoleBox.SelectedItem as ComboBoxItem)
                ?.Content?.ToString() ?? "Kasiyer";

            using var conn = DatabaseManager.GetConnection();
            conn.Open();

            try
            {
                var cmd = conn.CreateCommand();

                cmd.CommandText = @"
INSERT INTO users(username,password,role,active)
VALUES($u,$p,$r,1)
";

                cmd.Parameters.AddWithValue("$u", UsernameBox.Text.Trim());
                cmd.Parameters.AddWithValue("$p", PasswordBox.Text.Trim());
                cmd.Parameters.AddWithValue("$r", role);

                cmd.ExecuteNonQuery();

                UsernameBox.Clear();
                PasswordBox.Clear();

                LoadUsers();
            }
            catch (SqliteException ex) when (ex.SqliteErrorCode == SQLitePCL.raw.SQLITE_CONSTRAINT)
            {
                // The only constraint this insert can hit is the UNIQUE username, since every NOT
                // NULL column gets a value. For example, ' admin' trims to 'admin' and lands here
                // when that user exists.
                MessageBox.Show("Bu kullanıcı adı zaten var.");
            }
            catch (System.Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
