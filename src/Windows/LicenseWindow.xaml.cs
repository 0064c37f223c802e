/*
 * License entry window that passes the trimmed key to LicenseManager.Activate. On success it opens
 * the login window, making it MainWindow before closing itself so the app keeps running.
 */
using System.Windows;
using System.Windows.Media;
using SelreTia.Services;

namespace SelreTia.Windows;

public partial class LicenseWindow : Window
{
    public LicenseWindow()
    {
        InitializeComponent();
    }

    private void ActivateButton_Click(object sender, RoutedEventArgs e)
    {
        if (LicenseManager.Activate(LicenseBox.Text.Trim()))
        {
            MessageText.Foreground = Brushes.LightGreen;
            MessageText.Text = "Lisans doğrulandı.";

            var main = new MainWindow();
            Application.Current.MainWindow = main;
            main.Show();
            Hide();
            Close();
        }
        else
        {
            MessageText.Foreground = Brushes.OrangeRed;
            MessageText.Text = "Geçersiz lisans anahtarı.";
        }
    }
}
