namespace WPFInstaller.AppFlow
{
    using ElvoTor.Utils.DependencyInjection;
    using WPFInstaller.Managers.Installation;
    using WPFInstaller.Managers.Installation.Interfaces;

    /// <summary>
    /// Registers the installer's managers in the service locator.
    /// </summary>
    public class AppController
    {
        #region Public Methods
        /// <summary>
        /// Registers ElvoTor's shared managers, in place of any registered before, then
        /// InstallerManager, which resolves them when it is constructed.
        /// </summary>
        public void RegisterManagers()
        {
            new ElvoTor.AppFlow.AppController().RegisterManagers();

            ServiceLocator.Current.RegisterService<IInstallerManager>(new InstallerManager());
        }
        #endregion
    }
}
