/*
 * Login window that checks the entered user name and password against active rows of the users
 * table. On a match it opens the main menu for that user and closes itself; otherwise it shows an
 * error in MessageText.
 */
using System.Windows;
using System.Windows.Media;
using Microsoft.Data.Sqlite;
using SelreTia.Database;
using SelreTia.Windows;

namespace SelreTia;

public partial class MainWindow : Window
{
    public MainWindow()
    {
        InitializeComponent();

        UsernameBox.Text = "admin";
    }

    private void LoginButton_Click(object sender, RoutedEventArgs e)
    {
        var username = UsernameBox.Text.Trim();
        var password = PasswordBox.Password.Trim();

        // Both values are already trimmed, so input made only of spaces is rejected here before
        // any database work.
        if (string.IsNullOrWhiteSpace(username) || string.IsNullOrWhiteSpace(password))
        {
            MessageText.Foreground = Brushes.OrangeRed;
            MessageText.Text = "Kullanıcı adı ve şifre boş olamaz.";
            return;
        }

        using var connection = DatabaseManager.GetConnection();
        connection.Open();

        var command = connection.CreateCommand();
        command.CommandText = "SELECT COUNT(*) FROM users WHERE username=$username AND password=$password AND active=1";
        command.Parameters.AddWithValue("$username", username);
        command.Parameters.AddWithValue("$password", password);

        // COUNT(*) comes back from SQLite as a long; a null result is treated as 0, which counts
        // as a failed login.
        var result = (long)(command.ExecuteScalar() ?? 0L);

        if (result > 0)
        {
            var menu = new MainMenuWindow(username);
            // The menu must become MainWindow before this window closes, because App sets
            // ShutdownMode.OnMainWindowClose and closing the current main window would end the
            // app.
            Application.Current.MainWindow = menu;

            menu.Show();
            Hide();
            Close();
        }
        else
        {
            MessageText.Foreground = Brushes.OrangeRed;
            MessageText.Text = "Kullanıcı adı veya şifre hatalı.";
        }
    }

    private void CloseButton_Click(object sender, RoutedEventArgs e)
    {
        Application.Current.Shutdown();
    }
}
