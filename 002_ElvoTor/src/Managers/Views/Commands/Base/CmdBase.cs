/*
 * Gives WPF commands a shared base. Derived classes set two delegates, CanExecute and Execute call
 * them, and a null delegate has a fixed default. The command never raises availability changes
 * itself; the event is tied to CommandManager.RequerySuggested, so WPF asks CanExecute again
 * whenever it re-queries commands. The protected manager properties resolve their service from
 * ServiceLocator.Current on every get.
 */
namespace ElvoTor.Managers.Views.Commands.Base
{
    using System;
    using System.Windows.Input;
    using ElvoTor.Managers.Languages.Interfaces;
    using ElvoTor.Managers.Logs.Interfaces;
    using ElvoTor.Managers.MessageDialogs.Interfaces;
    using ElvoTor.Managers.Messages.Interfaces;
    using ElvoTor.Utils.DependencyInjection;

    /// <summary>
    /// Base of the program's commands: they set the methods that run and allow them, and work
    /// with the managers below.
    /// </summary>
    public abstract class CmdBase : ICommand
    {
        #region Protected Fields
        /// <summary>
        /// When null, CanExecute returns true for any parameter.
        /// </summary>
        protected Func<object, bool> _CanExecuteMethod;

        /// <summary>
        /// When null, Execute does nothing.
        /// </summary>
        protected Action<object> _ExecuteMethod;
        #endregion

        #region Events
        public event EventHandler CanExecuteChanged
        {
            add
            {
                // Handlers are attached to WPF's global requery event and not stored here, so this
                // class cannot raise the event; CommandManager.InvalidateRequerySuggested does.
                CommandManager.RequerySuggested += value;
            }

            remove
            {
                CommandManager.RequerySuggested -= value;
            }
        }
        #endregion

        #region Protected Properties
        protected ILogManager LogManager
        {
            get
            {
                // Nothing is cached: each access asks the locator again and gets whatever is
                // registered at that moment.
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
        #endregion

        #region Public Methods
        /// <summary>
        /// True when no method was set or the method allows it.
        /// </summary>
        public bool CanExecute(object parameter)
        {
            return _CanExecuteMethod == null || _CanExecuteMethod(parameter);
        }

        public void Execute(object parameter)
        {
            if (_ExecuteMethod != null)
            {
                _ExecuteMethod(parameter);
            }
        }
        #endregion
    }
}
