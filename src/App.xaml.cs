/*
 * Starts the application by opening a new main window after base startup.
 */
using System.Windows;

namespace BravoNia
{
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            // The base call raises the Startup event before the window is shown.
            base.OnStartup(e);
            new Window.MainWindow().Show();
        }
    }
}
