/*
 * Closes a view through the IViewManager resolved from ServiceLocator, taking the view ID from a
 * CloseViewCommandParams parameter. Any other parameter leaves the command disabled and makes
 * Execute a no-op.
 */
namespace ElvoTor.Managers.Views.Commands
{
    using System;
    using System.Windows.Input;
    using ElvoTor.Managers.Views.Commands.CommandsParameters;
    using ElvoTor.Managers.Views.Interfaces;
    using ElvoTor.Utils.DependencyInjection;

    /// <summary>
    /// Closes the view named by its CloseViewCommandParams.
    /// </summary>
    public class CloseViewCommand : ICommand
    {
        public event EventHandler CanExecuteChanged
        {
            // Handlers are dropped and the event is never raised; CanExecute depends only on the
            // type of the parameter passed in.
            add { }
            remove { }
        }

        public bool CanExecute(object parameter)
        {
            return parameter is CloseViewCommandParams;
        }

        public void Execute(object parameter)
        {
            CloseViewCommandParams closeParams = parameter as CloseViewCommandParams;

            if (closeParams != null)
            {
                // The manager is resolved again on each call.
                ServiceLocator.Current.GetService<IViewManager>().CloseView(closeParams.ViewID);
            }
        }
    }
}
