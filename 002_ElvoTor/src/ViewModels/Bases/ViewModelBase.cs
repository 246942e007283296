namespace ElvoTor.ViewModels.Bases
{
    using System;
    using System.Windows.Input;
    using ElvoTor.Managers.Languages.Interfaces;
    using ElvoTor.Managers.License.Interfaces;
    using ElvoTor.Managers.Logs.Interfaces;
    using ElvoTor.Managers.MessageDialogs.Interfaces;
    using ElvoTor.Managers.Messages.Interfaces;
    using ElvoTor.Managers.Parameters.Interfaces;
    using ElvoTor.Managers.Views.Commands;
    using ElvoTor.Managers.Views.Commands.CommandsParameters;
    using ElvoTor.Managers.Views.Interfaces;
    using ElvoTor.Utils.Base;
    using ElvoTor.Utils.DependencyInjection;

    /// <summary>
    /// Base of the program's view models: the ID of their view and the managers they work with.
    /// </summary>
    public class ViewModelBase : PropertyChangedNotifier, IDisposable
    {
        #region Private Fields
        private ILogManager logManager;

        private ILanguageManager languageManager;

        private IMessageDialogManager messageDialogManager;

        private IMessageManager messageManager;

        private IParameterManager parameterManager;

        private IViewManager viewManager;

        private ICLIQLicenseManager cliqLicenseManager;
        #endregion

        #region Public Properties
        /// <summary>
        /// ID of the view the view model belongs to.
        /// </summary>
        public string ViewID { get; set; }

        /// <summary>
        /// Command of the view's close button, given CloseViewCommandParams.
        /// </summary>
        public ICommand CloseViewCommand { get; set; } = new CloseViewCommand();

        public CloseViewCommandParams CloseViewCommandParams { get; set; }

        public bool CloseVisible { get; set; }

        public bool MaximizeVisible { get; set; }

        public bool RestoreVisible { get; set; }

        /// <summary>
        /// Whether the user may resize the view's window.
        /// </summary>
        public bool IsResizable { get; set; }

        /// <summary>
        /// Set when the view closes because the program ends.
        /// </summary>
        public bool ClosingProgram { get; set; }
        #endregion

        #region Protected Properties
        protected ILogManager LogManager
        {
            get
            {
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

        protected IMessageDialogManager MessageDialogManager
        {
            get
            {
                return messageDialogManager ?? (messageDialogManager = ServiceLocator.Current.GetService<IMessageDialogManager>());
            }
        }

        protected IMessageManager MessageManager
        {
            get
            {
                return messageManager ?? (messageManager = ServiceLocator.Current.GetService<IMessageManager>());
            }
        }

        protected IParameterManager ParameterManager
        {
            get
            {
                return parameterManager ?? (parameterManager = ServiceLocator.Current.GetService<IParameterManager>());
            }
        }

        protected IViewManager ViewManager
        {
            get
            {
                return viewManager ?? (viewManager = ServiceLocator.Current.GetService<IViewManager>());
            }
        }

        protected ICLIQLicenseManager CLIQLicenseManager
        {
            get
            {
                return cliqLicenseManager ?? (cliqLicenseManager = ServiceLocator.Current.GetService<ICLIQLicenseManager>());
            }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Runs once the view model has its ViewID: view models read their parameters here.
        /// </summary>
        public virtual void DeferredConstructor()
        {
        }

        /// <summary>
        /// Releases the view model when its view closes.
        /// </summary>
        public virtual void Dispose()
        {
        }
        #endregion

        #region Protected Methods
        /// <summary>
        /// Writes the text being typed in the focused text box to its binding source, so a command
        /// reads the value the user sees.
        /// </summary>
        protected void ForceToSaveFocusedElement()
        {
            var textBox = System.Windows.Input.Keyboard.FocusedElement as System.Windows.Controls.TextBox;

            textBox?.GetBindingExpression(System.Windows.Controls.TextBox.TextProperty)?.UpdateSource();
        }
        #endregion
    }
}
