/*
 * Builds the commands of the mechanical key context menu. Each command is a lambda that passes the
 * key behind the menu's element to one method of the mechanical key actions, which are resolved
 * once when the menu is set up. Element is read each time a command runs, not when the command is
 * built. Only the card command goes through the parameter manager, adding a ShowCardParameter
 * before ShowCard runs.
 */
using ElvoTor.Actions.Interfaces;
using ElvoTor.DataModel.Lists.KeyList;
using ElvoTor.Parameters.Cards;
using ElvoTor.Utils.DependencyInjection;
using System.Windows.Input;

namespace ElvoTor.ViewModels.Views.Keys
{
    /// <summary>
    /// Context menu of the mechanical key of the ShowContextMenuParameter: its card, event logs and
    /// report, marking it broken or lost, its return to the system, or its deletion.
    /// </summary>
    public class ViewModelContextMenuMechanicalKey : ViewModelContextMenu<KeyListItemMechanicalKeyAdapter>
    {
        #region Splash Methods
        public override void DeferredConstructor()
        {
            base.DeferredConstructor();
            IMechanicalKeyActions actions = ServiceLocator.Current.GetService<IMechanicalKeyActions>();

            // ShowCard takes no argument, so the key reaches the card only through the
            // ShowCardParameter added first. The mechanical key card view model reads that
            // parameter when it is set up, so the two calls must stay in this order.
            ShowCardCommand = Command(() =>
            {
                ParameterManager.AddParameter(new ShowCardParameter(Element.UnderlyingMechanicalKey));
                actions.ShowCard();
            });
            ShowEventLogsCommand = Command(() => actions.ShowEventLogsCard(Element.UnderlyingMechanicalKey));
            ShowReportCommand = Command(() => actions.ShowMechanicalKeyAccessCylinderListReport(Element.UnderlyingMechanicalKey));
            MarkAsBrokenCommand = Command(() => actions.MarkKeyAsBroken(Element.UnderlyingMechanicalKey));
            MarkAsLostCommand = Command(() => actions.MarkKeyAsLost(Element.UnderlyingMechanicalKey));
            ReturnToSystemCommand = Command(() => actions.ReturnToSystem(Element.UnderlyingMechanicalKey));
            // Delete is the only command that gets the list adapter itself rather than its
            // UnderlyingMechanicalKey.
            DeleteCommand = Command(() => actions.DeleteMechanicalKey(Element));
        }
        #endregion

        #region UI Binding Methods
        public ICommand ShowCardCommand { get; private set; }

        public ICommand ShowEventLogsCommand { get; private set; }

        public ICommand ShowReportCommand { get; private set; }

        public ICommand MarkAsBrokenCommand { get; private set; }

        public ICommand MarkAsLostCommand { get; private set; }

        public ICommand ReturnToSystemCommand { get; private set; }

        public ICommand DeleteCommand { get; private set; }
        #endregion
    }
}
