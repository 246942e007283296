namespace ElvoTor.Utils.Commands
{
    using System;
    using System.Windows.Input;

    /// <summary>
    /// Command that hands its execution and its availability to the delegates it was made with.
    /// </summary>
    public class RelayCommand : ICommand
    {
        #region Private Fields
        private readonly Action<object> execute;

        private readonly Func<object, bool> canExecute;
        #endregion

        #region Ctor
        public RelayCommand(Action<object> execute)
            : this(execute, null)
        {
        }

        public RelayCommand(Action<object> execute, Func<object, bool> canExecute)
        {
            this.execute = execute ?? throw new ArgumentNullException(nameof(execute));
            this.canExecute = canExecute;
        }
        #endregion

        #region Events
        public event EventHandler CanExecuteChanged
        {
            add
            {
                CommandManager.RequerySuggested += value;
            }

            remove
            {
                CommandManager.RequerySuggested -= value;
            }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// True when no condition was given or the condition allows it.
        /// </summary>
        public bool CanExecute(object parameter)
        {
            return canExecute == null || canExecute(parameter);
        }

        /// <summary>
        /// Runs the command's action.
        /// </summary>
        public void Execute(object parameter)
        {
            execute(parameter);
        }
        #endregion
    }
}
