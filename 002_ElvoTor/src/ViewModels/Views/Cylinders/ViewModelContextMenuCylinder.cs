/*
 * Resolves the clicked element once to a Cylinder, either directly or through the list adapter's
 * UnderlyingCylinder. Every menu entry is a command made by the local Command helper around one
 * call to the cylinder actions. An entry is enabled only when that resolution found a cylinder.
 * Each command closes the menu first and then runs its action.
 */
using ElvoTor.Actions.Interfaces;
using ElvoTor.DataModel;
using ElvoTor.DataModel.Lists.CylinderList;
using ElvoTor.Managers.Views.Commands.CommandsParameters;
using ElvoTor.Parameters.Cards;
using ElvoTor.Parameters.ContextMenu;
using ElvoTor.Utils.Commands;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Bases;
using System;
using System.Windows.Input;

namespace ElvoTor.ViewModels.Views.Cylinders
{
    /// <summary>
    /// Context menu of the cylinder (or its list item) of the ShowContextMenuParameter: its card,
    /// event logs, report and audit trail, marking it broken or lost, its return to the system,
    /// its reprogramming and the copy of another cylinder's authorizations. Each command closes
    /// the menu before it runs.
    /// </summary>
    public class ViewModelContextMenuCylinder : ViewModelBase
    {
        #region Fields
        private Cylinder _cylinder;
        #endregion

        #region Splash Methods
        public override void DeferredConstructor()
        {
            object element = ParameterManager.GetParameter<ShowContextMenuParameter>().Element;
            // Any other element type, or an adapter whose UnderlyingCylinder is null, leaves
            // _cylinder null, and that disables every command.
            _cylinder = element as Cylinder ?? (element as CylinderListItemCylinderAdapter)?.UnderlyingCylinder;
            ICylinderActions actions = ServiceLocator.Current.GetService<ICylinderActions>();

            ShowCardCommand = Command(() =>
            {
                // ShowCard takes no argument; the card reads its element from this parameter. The
                // parameter holds the resolved cylinder, not the list item.
                ParameterManager.AddParameter(new ShowCardParameter(_cylinder));
                actions.ShowCard();
            });
            ShowEventLogsCommand = Command(() => actions.ShowEventLogsCard(_cylinder));
            ShowReportCommand = Command(() => actions.ShowCylinderAccessKeyListReport(_cylinder));
            ReadAuditTrailCommand = Command(() => actions.ReadAuditTrail(_cylinder));
            ViewAuditTrailCommand = Command(() => actions.ViewAuditTrail(_cylinder));
            SwitchAuditTrailCommand = Command(() => actions.ShowSwitchAuditTrailCard(_cylinder));
            ReprogramCommand = Command(() => actions.ReprogramCylinder(_cylinder));
            CopyAuthorizationsCommand = Command(() => actions.CopyCylinderAuthorizations(_cylinder));
            MarkAsBrokenCommand = Command(() => actions.MarkAsBroken(_cylinder));
            MarkAsLostCommand = Command(() => actions.MarkAsLost(_cylinder));
            ReturnToSystemCommand = Command(() => actions.ReturnToSystem(_cylinder));
            CloseViewCommandParams = new CloseViewCommandParams(ViewID);
            CloseVisible = true;
        }
        #endregion

        #region UI Binding Methods
        public ICommand ShowCardCommand { get; private set; }

        public ICommand ShowEventLogsCommand { get; private set; }

        public ICommand ShowReportCommand { get; private set; }

        public ICommand ReadAuditTrailCommand { get; private set; }

        public ICommand ViewAuditTrailCommand { get; private set; }

        public ICommand SwitchAuditTrailCommand { get; private set; }

        public ICommand ReprogramCommand { get; private set; }

        public ICommand CopyAuthorizationsCommand { get; private set; }

        public ICommand MarkAsBrokenCommand { get; private set; }

        public ICommand MarkAsLostCommand { get; private set; }

        public ICommand ReturnToSystemCommand { get; private set; }
        #endregion

        #region Private Methods
        /// <summary>
        /// Closing comes first and the action runs second. The enable check reads _cylinder each
        /// time it is queried. That field is set only in DeferredConstructor, so the result stays
        /// the same for the life of the menu.
        /// </summary>
        private ICommand Command(Action action)
        {
            return new RelayCommand(parameter =>
            {
                ViewManager.CloseView(ViewID);
                action();
            }, parameter => _cylinder != null);
        }
        #endregion
    }
}
