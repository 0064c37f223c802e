/*
 * Runs at startup: prepares the database, then opens the login window if a license is found, or
 * else the license window. The window it opens becomes the application's main window.
 */
using System.Windows;
using SelreTia.Database;
using SelreTia.Services;
using SelreTia.Windows;

namespace SelreTia;

public partial class App : Application
{
    protected override void OnStartup(StartupEventArgs e)
    {
        base.OnStartup(e);

        // Closing whichever window is MainWindow ends the app.
        ShutdownMode = ShutdownMode.OnMainWindowClose;

        DatabaseManager.Initialize();

        if (LicenseManager.IsLicensed())
        {
            var main = new MainWindow();
            MainWindow = main;
            main.Show();
        }
        else
        {
            var license = new LicenseWindow();
            MainWindow = license;
            license.Show();
        }
    }
}
