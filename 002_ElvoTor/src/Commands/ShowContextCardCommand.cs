using ElvoTor.Actions.Interfaces;
using ElvoTor.DataModel.Lists.KeyList;
using ElvoTor.Managers.Views.Commands.Base;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.Commands
{
    /// <summary>
    /// Shows the context menu of a list element, through the actions of its kind. The element
    /// stands in the ShowContextMenuParameter that the menu reads.
    /// </summary>
    public class ShowContextCardCommand : CmdBase
    {
        public ShowContextCardCommand()
        {
            _CanExecuteMethod = element => element != null;
            _ExecuteMethod = ExecuteExecuteMethod;
        }

        private void ExecuteExecuteMethod(object element)
        {
            if (element is KeyListItemKeyLineAdapter)
                ServiceLocator.Current.GetService<IKeyLineActions>().ShowContextMenu();
            else if (element is KeyListItemKeyGroupAdapter)
                ServiceLocator.Current.GetService<IKeyGroupActions>().ShowContextMenu();
            else if (element is KeyListItemMechanicalKeyAdapter)
                ServiceLocator.Current.GetService<IMechanicalKeyActions>().ShowContextMenu();
            else if (element is KeyListItemElectronicKeyAdapter)
                ServiceLocator.Current.GetService<IElectronicKeyActions>().ShowContextMenu();
        }
    }
}
