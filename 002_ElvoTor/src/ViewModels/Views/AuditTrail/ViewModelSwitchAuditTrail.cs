/*
 * Gathers an on or off choice for an audit trail, plus free notes. A second switch for side B is
 * shown only when the cylinder being set up is of type EE. The setup parameters are read only to
 * decide that visibility. Confirmation turns the bound values into a SwitchAuditTrailParameter and
 * closes the view.
 */
using ElvoTor.Managers.Views.Commands.CommandsParameters;
using ElvoTor.Parameters.AuditTrail;
using ElvoTor.Types.Cylinders;
using ElvoTor.Utils.Commands;
using ElvoTor.ViewModels.Bases;
using System.Windows.Input;

namespace ElvoTor.ViewModels.Views.AuditTrail
{
    /// <summary>
    /// Asks whether the audit trail of a cylinder (both sides for an EE cylinder) or of a key is
    /// switched on or off, with notes; it leaves the choice in a SwitchAuditTrailParameter; a
    /// cancel leaves none.
    /// </summary>
    public class ViewModelSwitchAuditTrail : ViewModelBase
    {
        #region Fields
        /// <summary>
        /// Both switches start on, so confirming without changes asks for the audit trail to be
        /// switched on.
        /// </summary>
        private bool _enableAuditTrail = true;
        private bool _enableAuditTrailB = true;
        private bool _sideBVisible;
        private string _notes = "";
        #endregion

        #region Splash Methods
        public override void DeferredConstructor()
        {
            if (ParameterManager.ExistsParameter<SetupSwitchCylinderAuditTrailParameter>())
            {
                // Only an EE cylinder shows side B. Any other cylinder type, or a key, leaves it
                // hidden.
                _sideBVisible = ParameterManager.GetParameter<SetupSwitchCylinderAuditTrailParameter>().Cylinder.Type == CylinderType.EE;
            }
            else if (ParameterManager.ExistsParameter<SetupSwitchKeyAuditTrailParameter>())
            {
                ParameterManager.GetParameter<SetupSwitchKeyAuditTrailParameter>();
            }

            ConfirmationCommand = new RelayCommand(OnConfirmationCommand);
            CloseViewCommandParams = new CloseViewCommandParams(ViewID);
            CloseVisible = true;
        }
        #endregion

        #region UI Binding Methods
        public bool EnableAuditTrail
        {
            get { return _enableAuditTrail; }
            set { _enableAuditTrail = value; Changed(nameof(EnableAuditTrail)); }
        }

        public bool EnableAuditTrailB
        {
            get { return _enableAuditTrailB; }
            set { _enableAuditTrailB = value; Changed(nameof(EnableAuditTrailB)); }
        }

        public bool SideBVisible => _sideBVisible;

        public string Notes
        {
            get { return _notes; }
            set { _notes = value; Changed(nameof(Notes)); }
        }

        public ICommand ConfirmationCommand { get; private set; }
        #endregion

        #region Private Methods
        private void OnConfirmationCommand(object parameter)
        {
            // When side B is hidden, its value is sent as false whatever EnableAuditTrailB holds.
            // Null notes become an empty string.
            ParameterManager.AddParameter(new SwitchAuditTrailParameter(EnableAuditTrail, SideBVisible && EnableAuditTrailB, Notes ?? ""));
            ViewManager.CloseView(ViewID);
        }
        #endregion
    }
}
