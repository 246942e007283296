/*
 * Gives every derived service the log, language, message and message dialog managers without
 * constructor parameters. Each manager is resolved from ServiceLocator.Current on the first read
 * of its property and kept in a private field for later reads.
 */
namespace ElvoTor.Services.Base
{
    using ElvoTor.Managers.Languages.Interfaces;
    using ElvoTor.Managers.Logs.Interfaces;
    using ElvoTor.Managers.MessageDialogs.Interfaces;
    using ElvoTor.Managers.Messages.Interfaces;
    using ElvoTor.Utils.DependencyInjection;

    /// <summary>
    /// Base of the program's services: the managers they work with.
    /// </summary>
    public abstract class ServiceBase : IServiceBase
    {
        #region Private Fields
        /// <summary>
        /// Each of these fields stays null until its property is first read.
        /// </summary>
        private ILogManager logManager;

        private ILanguageManager languageManager;

        private IMessageManager messageManager;

        private IMessageDialogManager messageDialogManager;
        #endregion

        #region Protected Properties
        protected ILogManager LogManager
        {
            get
            {
                // The assignment inside ?? stores what the locator returns; if that is null, the
                // field stays null and the next read asks the locator again.
                return logManager ?? (logManager = ServiceLocator.Current.GetService<ILogManager>());
            }
        }

        protected ILanguageManager LanguageManager
        {
            get
            {
                return languageManager ?? (languageManager = ServiceLocator.Current.GetService<ILanguageManager>());
            }
        }

        protected IMessageManager MessageManager
        {
            get
            {
                return messageManager ?? (messageManager = ServiceLocator.Current.GetService<IMessageManager>());
            }
        }

        protected IMessageDialogManager MessageDialogManager
        {
            get
            {
                return messageDialogManager ?? (messageDialogManager = ServiceLocator.Current.GetService<IMessageDialogManager>());
            }
        }
        #endregion
    }
}
