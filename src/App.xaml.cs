/*
 * On startup, runs the bootstrapper, resolves the login view from a lifetime scope of the Autofac
 * container and shows it, then lets the base startup run.
 */
using Autofac;
using ePen.Helpers;
using ePen.Views;
using System.Windows;

namespace ePen
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            // Called before the container is read on the next line.
            Bootstrapper.Run();

            var container = Bootstrapper.Container;

            using (var scope = container.BeginLifetimeScope())
            {
                var loginView = scope.Resolve<LoginView>();
                loginView.Show();
            }

            base.OnStartup(e);
        }
    }
}
