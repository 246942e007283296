/*
 * Starts the installer application. Managers are registered first and the main window is shown
 * after that, because the view manager is looked up through the service locator.
 */
namespace WPFInstaller
{
    using System.Windows;
    using ElvoTor.Managers.Views.Interfaces;
    using ElvoTor.Utils.DependencyInjection;
    using WPFInstaller.AppFlow;
    using WPFInstaller.Views.General;

    /// <summary>
    /// The installer: registers its managers and shows the main window.
    /// </summary>
    public partial class App : Application
    {
        #region Protected Methods
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            // This call must come before the view manager is resolved below; otherwise the
            // IViewManager lookup has nothing registered.
            new AppController().RegisterManagers();

            ServiceLocator.Current.GetService<IViewManager>().ShowView<ViewMain>(nameof(ViewMain));
        }
        #endregion
    }
}
