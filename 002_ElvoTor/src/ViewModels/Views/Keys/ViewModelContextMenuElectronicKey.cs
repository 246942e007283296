/*
 * Wires the entries of an electronic key's context menu to IElectronicKeyActions. The key and the
 * actions are looked up once when the menu is built and captured by each lambda, so every command
 * acts on the same key. Entries that open a card first add the parameter the card reads, then call
 * the action. The others pass the key straight to the action.
 */
using ElvoTor.Actions.Interfaces;
using ElvoTor.DataModel;
using ElvoTor.DataModel.Lists.KeyList;
using ElvoTor.Parameters.AuditTrail;
using ElvoTor.Parameters.Cards;
using ElvoTor.Parameters.Keys;
using ElvoTor.Utils.DependencyInjection;
using System.Windows.Input;

namespace ElvoTor.ViewModels.Views.Keys
{
    /// <summary>
    /// Context menu of the electronic key of the ShowContextMenuParameter: its card, schedule,
    /// validity, time synchronization and revalidation settings, its event logs, report and audit
    /// trail, marking it broken or lost, its return to the system, or its deletion.
    /// </summary>
    public class ViewModelContextMenuElectronicKey : ViewModelContextMenu<KeyListItemElectronicKeyAdapter>
    {
        #region Splash Methods
        public override void DeferredConstructor()
        {
            // Must come first, because it sets Element, from which key is taken.
            base.DeferredConstructor();
            IElectronicKeyActions actions = ServiceLocator.Current.GetService<IElectronicKeyActions>();
            // This is null when there is no element, in which case Command disables every entry.
            ElectronicKey key = Element?.UnderlyingElectronicKey;

            ShowCardCommand = Command(() =>
            {
                // The parameter is added before the action call, so the card can read it when it
                // opens.
                ParameterManager.AddParameter(new ShowCardParameter(key));
                actions.ShowCard();
            });
            ShowScheduleCommand = Command(() =>
            {
                // The schedule card gets the list adapter itself, not the underlying key.
                ParameterManager.AddParameter(new ShowKeyScheduleCardParameter(Element));
                actions.ShowKeyScheduleCard();
            });
            ShowValidityCommand = Command(() =>
            {
                ParameterManager.AddParameter(new ShowCardParameter(key));
                actions.ShowKeyValidityCard();
            });
            ShowSyncTimeCommand = Command(() =>
            {
                ParameterManager.AddParameter(new ShowCardParameter(key));
                actions.ShowKeySyncTimeCard();
            });
            ShowRevalidationSettingsCommand = Command(() =>
            {
                ParameterManager.AddParameter(new ShowRevalidationSettingsParameter(key));
                actions.ShowRevalidationSettings();
            });
            SwitchAuditTrailCommand = Command(() =>
            {
                ParameterManager.AddParameter(new SetupSwitchKeyAuditTrailParameter(key));
                actions.ShowSwitchAuditTrailCard();
            });
            // These actions take the key directly instead of reading a parameter.
            ShowEventLogsCommand = Command(() => actions.ShowEventLogsCard(key));
            ShowReportCommand = Command(() => actions.ShowKeyAccessCylinderListReport(key));
            ReadAuditTrailCommand = Command(() => actions.ReadAuditTrail(key));
            ViewAuditTrailCommand = Command(() => actions.ViewAuditTrail(key));
            MarkAsBrokenCommand = Command(() => actions.MarkKeyAsBroken(key));
            MarkAsLostCommand = Command(() => actions.MarkKeyAsLost(key));
            ReturnToSystemCommand = Command(() => actions.ReturnToSystem(key));
            // Delete gets the list adapter, unlike the other direct actions, which get the
            // underlying key.
            DeleteCommand = Command(() => actions.DeleteElectronicKey(Element));
        }
        #endregion

        #region UI Binding Methods
        public ICommand ShowCardCommand { get; private set; }

        public ICommand ShowScheduleCommand { get; private set; }

        public ICommand ShowValidityCommand { get; private set; }

        public ICommand ShowSyncTimeCommand { get; private set; }

        public ICommand ShowRevalidationSettingsCommand { get; private set; }

        public ICommand SwitchAuditTrailCommand { get; private set; }

        public ICommand ShowEventLogsCommand { get; private set; }

        public ICommand ShowReportCommand { get; private set; }

        public ICommand ReadAuditTrailCommand { get; private set; }

        public ICommand ViewAuditTrailCommand { get; private set; }

        public ICommand MarkAsBrokenCommand { get; private set; }

        public ICommand MarkAsLostCommand { get; private set; }

        public ICommand ReturnToSystemCommand { get; private set; }

        public ICommand DeleteCommand { get; private set; }
        #endregion
    }
}
