namespace WPFInstaller.AppFlow
{
    using ElvoTor.Managers.Messages;
    using ElvoTor.Managers.Messages.Interfaces;
    using ElvoTor.Managers.Parameters;
    using ElvoTor.Managers.Parameters.Interfaces;
    using ElvoTor.Managers.ViewModels;
    using ElvoTor.Managers.ViewModels.Interfaces;
    using ElvoTor.Managers.Views;
    using ElvoTor.Managers.Views.Interfaces;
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
        /// Registers the managers, in place of any registered before. InstallerManager resolves the
        /// others when it is constructed, so it comes last.
        /// </summary>
        public void RegisterManagers()
        {
            ServiceLocator.Current.Clear();

            ServiceLocator.Current.RegisterService<IMessageManager>(new MessageManager());
            ServiceLocator.Current.RegisterService<IParameterManager>(new ParameterManager());
            ServiceLocator.Current.RegisterService<IViewModelManager>(new ViewModelManager());
            ServiceLocator.Current.RegisterService<IViewManager>(new ViewManager());
            ServiceLocator.Current.RegisterService<IInstallerManager>(new InstallerManager());
        }
        #endregion
    }
}
