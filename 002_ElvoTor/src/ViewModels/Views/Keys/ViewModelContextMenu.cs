/*
 * Base for context menus. DeferredConstructor takes the element from the ShowContextMenuParameter,
 * and derived menus wrap each entry in Command so that the menu closes before the action runs.
 * Derived classes must call base.DeferredConstructor first, so that Element is set before their
 * commands capture it.
 */
using ElvoTor.Managers.Views.Commands.CommandsParameters;
using ElvoTor.Parameters.ContextMenu;
using ElvoTor.Utils.Commands;
using ElvoTor.ViewModels.Bases;
using System;
using System.Windows.Input;

namespace ElvoTor.ViewModels.Views.Keys
{
    /// <summary>
    /// Context menu of the element of the ShowContextMenuParameter, taken as T. Each command
    /// closes the menu before it runs.
    /// </summary>
    public abstract class ViewModelContextMenu<T> : ViewModelBase where T : class
    {
        #region Protected Properties
        protected T Element { get; private set; }
        #endregion

        #region Splash Methods
        public override void DeferredConstructor()
        {
            // The as cast gives null when the element is of another type, which disables every
            // command built with Command.
            Element = ParameterManager.GetParameter<ShowContextMenuParameter>().Element as T;
            CloseViewCommandParams = new CloseViewCommandParams(ViewID);
            CloseVisible = true;
        }
        #endregion

        #region Protected Methods
        protected ICommand Command(Action action)
        {
            return new RelayCommand(parameter =>
            {
                // Because the menu closes first, an exception thrown by the action still leaves
                // the menu closed.
                ViewManager.CloseView(ViewID);
                action();
            }, parameter => Element != null);
        }
        #endregion
    }
}
