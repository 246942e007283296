/*
 * Sends a selected row to the show-card action for its kind, looked up through the service
 * locator. The execute method first unwraps rows that wrap a key line, key group, key or C-Key,
 * then picks the matching action delegate. It registers the element as a ShowCardParameter and
 * only then invokes that action.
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
using ElvoTor.Parameters.Cards;
using ElvoTor.Utils.DependencyInjection;
using System;

namespace ElvoTor.Commands
{
    /// <summary>
    /// Shows the card of a list element, through the actions of its kind. The element (the entity
    /// of a key, cylinder group or person row; the row itself for cylinders and remote devices; a
    /// C-Key as itself) stands in the ShowCardParameter that the card reads.
    /// </summary>
    public class ShowCardCommand : CmdBase
    {
        public ShowCardCommand()
        {
            // Only a null element disables the command. Any other object enables it, even one that
            // no branch below handles.
            _CanExecuteMethod = element => element != null;
            _ExecuteMethod = ExecuteExecuteMethod;
        }

        private void ExecuteExecuteMethod(object element)
        {
            // Stays null when no branch matches, and that is the signal to do nothing.
            Action showCard = null;

            if (element is RemoteListItemControllerAdapter)
                showCard = Get<IControllerActions>().ShowCard;
            else if (element is RemoteListItemRemotePDAdapter)
                showCard = Get<IRemotePDActions>().ShowCard;
            else if (element is CylinderListItemCylinderAdapter)
                showCard = Get<ICylinderActions>().ShowCard;
            else if (element is CylinderListItemCylinderGroupAdapter)
                showCard = Get<ICylinderGroupActions>().ShowCard;
            else if (element is KeyListItemKeyLineAdapter keyLine)
            {
                // From here on, the underlying key line replaces the adapter row, so the parameter
                // carries the key line.
                element = keyLine.UnderlyingKeyLine;
                showCard = Get<IKeyLineActions>().ShowCard;
            }
            else if (element is KeyListItemKeyGroupAdapter keyGroup)
            {
                element = keyGroup.UnderlyingKeyGroup;
                showCard = Get<IKeyGroupActions>().ShowCard;
            }
            else if (element is KeyListItemMechanicalKeyAdapter || element is KeysInPossessionListItemMechanicalKeyAdapter)
            {
                // One branch serves both lists. The as-cast gives null for a possession row, so ??
                // takes the key from the possession row instead.
                element = (element as KeyListItemMechanicalKeyAdapter)?.UnderlyingMechanicalKey ?? ((KeysInPossessionListItemMechanicalKeyAdapter)element).UnderlyingMechanicalKey;
                showCard = Get<IMechanicalKeyActions>().ShowCard;
            }
            else if (element is KeyListItemElectronicKeyAdapter || element is KeysInPossessionListItemElectronicKeyAdapter)
            {
                // Same pattern as the mechanical keys: the key list row is tried first, then the
                // possession row.
                element = (element as KeyListItemElectronicKeyAdapter)?.UnderlyingElectronicKey ?? ((KeysInPossessionListItemElectronicKeyAdapter)element).UnderlyingElectronicKey;
                showCard = Get<IElectronicKeyActions>().ShowCard;
            }
            else if (element is KeysInPossessionListItemCKeyAdapter cKey)
            {
                element = cKey.UnderlyingCKey;
                showCard = Get<ICKeyActions>().ShowCard;
            }
            else if (element is CKey)
                showCard = Get<ICKeyActions>().ShowCard;
            else if (element is Person person)
                showCard = person.Type == PersonType.Visitor ? (Action)Get<IVisitorActions>().ShowCard : Get<IEmployeeActions>().ShowCard;

            // Element types that are not handled end here, before any parameter is added.
            if (showCard == null)
                return;

            // The parameter is added before showCard is called, so it is already registered when
            // the action runs.
            Get<IParameterManager>().AddParameter(new ShowCardParameter(element));
            showCard();
        }

        private static T Get<T>()
        {
            // Each call resolves the service from ServiceLocator.Current at that moment; nothing
            // is cached in the command.
            return ServiceLocator.Current.GetService<T>();
        }
    }
}
