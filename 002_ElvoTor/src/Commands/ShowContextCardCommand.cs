/*
 * Sends a selected row to the show-context-menu action for its kind, looked up through the service
 * locator. Possession rows are first converted: mechanical and electronic keys become new key list
 * adapters, and a C-Key row becomes its CKey. A single type test then picks the action, and the
 * element goes into a ShowContextMenuParameter before that action is invoked.
 */
using ElvoTor.Actions.Interfaces;
using ElvoTor.DataModel;
using ElvoTor.DataModel.Lists.CylinderList;
using ElvoTor.DataModel.Lists.KeyList;
using ElvoTor.DataModel.Lists.KeysInPossessionList;
using ElvoTor.DataModel.Lists.RemoteList;
using ElvoTor.DataModel.SubModel.Person;
using ElvoTor.Managers.Parameters.Interfaces;
using ElvoTor.Managers.Views.Commands.Base;
using ElvoTor.Parameters.ContextMenu;
using ElvoTor.Utils.DependencyInjection;
using System;

namespace ElvoTor.Commands
{
    /// <summary>
    /// Shows the context menu of a list element, through the actions of its kind. The element (a
    /// key held in possession as its key list row, a C-Key as itself) stands in the
    /// ShowContextMenuParameter that the menu reads.
    /// </summary>
    public class ShowContextCardCommand : CmdBase
    {
        public ShowContextCardCommand()
        {
            // Only a null element disables the command. Other objects enable it even if no branch
            // handles them.
            _CanExecuteMethod = element => element != null;
            _ExecuteMethod = ExecuteExecuteMethod;
        }

        private void ExecuteExecuteMethod(object element)
        {
            // Building a new key list adapter lets the key list branches below serve both lists.
            // ShowCardCommand differs here: it passes the bare key to the card.
            if (element is KeysInPossessionListItemMechanicalKeyAdapter mechanicalKey)
                element = new KeyListItemMechanicalKeyAdapter(mechanicalKey.UnderlyingMechanicalKey);
            else if (element is KeysInPossessionListItemElectronicKeyAdapter electronicKey)
                element = new KeyListItemElectronicKeyAdapter(electronicKey.UnderlyingElectronicKey);
            else if (element is KeysInPossessionListItemCKeyAdapter cKey)
                element = cKey.UnderlyingCKey;

            // Stays null for unmatched element types, which ends the method without adding a
            // parameter.
            Action showContextMenu = null;

            if (element is KeyListItemKeyLineAdapter)
                showContextMenu = Get<IKeyLineActions>().ShowContextMenu;
            else if (element is KeyListItemKeyGroupAdapter)
                showContextMenu = Get<IKeyGroupActions>().ShowContextMenu;
            else if (element is KeyListItemMechanicalKeyAdapter)
                showContextMenu = Get<IMechanicalKeyActions>().ShowContextMenu;
            else if (element is KeyListItemElectronicKeyAdapter)
                showContextMenu = Get<IElectronicKeyActions>().ShowContextMenu;
            else if (element is CKey)
                showContextMenu = Get<ICKeyActions>().ShowContextMenu;
            else if (element is CylinderListItemCylinderAdapter)
                showContextMenu = Get<ICylinderActions>().ShowContextMenu;
            else if (element is CylinderListItemCylinderGroupAdapter)
                showContextMenu = Get<ICylinderGroupActions>().ShowContextMenu;
            else if (element is RemoteListItemControllerAdapter)
                showContextMenu = Get<IControllerActions>().ShowContextMenu;
            else if (element is RemoteListItemRemotePDAdapter)
                showContextMenu = Get<IRemotePDActions>().ShowContextMenu;
            else if (element is Person person)
                showContextMenu = person.Type == PersonType.Visitor ? (Action)Get<IVisitorActions>().ShowContextMenu : Get<IEmployeeActions>().ShowContextMenu;

            if (showContextMenu == null)
                return;

            // The parameter holds the converted element, not the row that was originally passed
            // in.
            Get<IParameterManager>().AddParameter(new ShowContextMenuParameter(element));
            showContextMenu();
        }

        private static T Get<T>()
        {
            // The service is resolved on every call and nothing is cached.
            return ServiceLocator.Current.GetService<T>();
        }
    }
}
