/*
 * Gives every action class the same set of shared managers as protected properties. No instance is
 * kept: each read asks ServiceLocator.Current for the registered service. A manager must therefore
 * be registered before a subclass first reads its property, and a subclass always gets whatever is
 * registered at the moment of the read. The class declares no abstract members, so subclasses only
 * inherit these accessors and implement IActionsBase themselves.
 */
namespace ElvoTor.Actions.Base
{
    using ElvoTor.CLIQApi.Interfaces;
    using ElvoTor.Managers.Database.Interfaces;
    using ElvoTor.Managers.FileDialogs.Interfaces;
    using ElvoTor.Managers.Languages.Interfaces;
    using ElvoTor.Managers.License.Interfaces;
    using ElvoTor.Managers.Locations.Interfaces;
    using ElvoTor.Managers.Logs.Interfaces;
    using ElvoTor.Managers.MessageDialogs.Interfaces;
    using ElvoTor.Managers.Messages.Interfaces;
    using ElvoTor.Managers.Parameters.Interfaces;
    using ElvoTor.Managers.Reports.Interfaces;
    using ElvoTor.Managers.Views.Interfaces;
    using ElvoTor.Utils.DependencyInjection;

    /// <summary>
    /// Base of the program's actions (its jobs): the managers they work with.
    /// </summary>
    public abstract class ActionsBase : IActionsBase
    {
        #region Protected Properties
        /// <summary>
        /// Every property follows this pattern. The lookup is repeated on each read, so a method
        /// that uses a manager many times pays the lookup cost every time, unless it keeps the
        /// result in a local variable.
        /// </summary>
        protected ILogManager LogManager
        {
            get
            {
                return ServiceLocator.Current.GetService<ILogManager>();
            }
        }

        protected ILanguageManager LanguageManager
        {
            get
            {
                return ServiceLocator.Current.GetService<ILanguageManager>();
            }
        }

        protected IMessageDialogManager MessageDialogManager
        {
            get
            {
                return ServiceLocator.Current.GetService<IMessageDialogManager>();
            }
        }

        protected IMessageManager MessageManager
        {
            get
            {
                return ServiceLocator.Current.GetService<IMessageManager>();
            }
        }

        protected IParameterManager ParameterManager
        {
            get
            {
                return ServiceLocator.Current.GetService<IParameterManager>();
            }
        }

        protected IViewManager ViewManager
        {
            get
            {
                return ServiceLocator.Current.GetService<IViewManager>();
            }
        }

        protected ILocationManager LocationManager
        {
            get
            {
                return ServiceLocator.Current.GetService<ILocationManager>();
            }
        }

        protected IDatabaseManager DatabaseManager
        {
            get
            {
                return ServiceLocator.Current.GetService<IDatabaseManager>();
            }
        }
        protected IFileDialogManager FileDialogManager
        {
            get
            {
                return ServiceLocator.Current.GetService<IFileDialogManager>();
            }
        }

        protected IReportManager ReportManager
        {
            get
            {
                return ServiceLocator.Current.GetService<IReportManager>();
            }
        }

        /// <summary>
        /// The property name differs from its type: LicenseManager resolves ICLIQLicenseManager.
        /// </summary>
        protected ICLIQLicenseManager LicenseManager
        {
            get
            {
                return ServiceLocator.Current.GetService<ICLIQLicenseManager>();
            }
        }

        protected ICLIQAPI CLIQAPI
        {
            get
            {
                return ServiceLocator.Current.GetService<ICLIQAPI>();
            }
        }
        #endregion
    }
}
