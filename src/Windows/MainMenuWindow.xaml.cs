/*
 * Menu shown after login that displays the signed-in user name and opens the module windows. Exit
 * shuts down the whole application.
 */
using System.Windows;

namespace SelreTia.Windows;

public partial class MainMenuWindow : Window
{
    public MainMenuWindow(string username)
    {
        InitializeComponent();
        UserText.Text = "Oturum: " + username;
    }

    /// <summary>
    /// Each click creates a new, non-modal window, so several copies of the same module can be open
    /// at once.
    /// </summary>
    private void SalesButton_Click(object sender, RoutedEventArgs e) => new SalesWindow().Show();
    private void CashButton_Click(object sender, RoutedEventArgs e) => new CashWindow().Show();
    private void ProductsButton_Click(object sender, RoutedEventArgs e) => new ProductsWindow().Show();
    private void CustomersButton_Click(object sender, RoutedEventArgs e) => new CustomersWindow().Show();
    private void SuppliersButton_Click(object sender, RoutedEventArgs e) => new SuppliersWindow().Show();
    private void ReportsButton_Click(object sender, RoutedEventArgs e) => new ReportsWindow().Show();
    private void SettingsButton_Click(object sender, RoutedEventArgs e) => new SettingsWindow().Show();

    private void ExitButton_Click(object sender, RoutedEventArgs e)
    {
        // Shutdown ends the app even while module windows are still open.
        Application.Current.Shutdown();
    }
}
