using ElvoTor.Managers.Views.Commands.CommandsParameters;
using ElvoTor.Parameters.CKey;
using ElvoTor.Utils.Commands;
using ElvoTor.Utils.Security;
using ElvoTor.ViewModels.Bases;
using System.Windows.Input;

namespace ElvoTor.ViewModels.Views.CKeys
{
    /// <summary>
    /// Asks for the current PIN of a CKey (or its PUK, to reset the PIN) and a new PIN typed twice;
    /// it leaves them in a ChangeCKeyPINParameter, or a ResetCKeyPINParameter when IsReset is set;
    /// a cancel leaves none. Shown again after a wrong PIN or PUK, it takes the values left
    /// for it.
    /// </summary>
    public class ViewModelChangeCKeyPIN : ViewModelBase
    {
        #region Splash Methods
        public override void DeferredConstructor()
        {
            ConfirmationCommand = new RelayCommand(OnConfirmationCommand, parameter => !string.IsNullOrEmpty(CurrentPIN) && !string.IsNullOrEmpty(NewPIN));
            CloseViewCommandParams = new CloseViewCommandParams(ViewID);
            CloseVisible = true;

            ChangeCKeyPINParameter change = ParameterManager.GetParameter<ChangeCKeyPINParameter>();
            ResetCKeyPINParameter reset = ParameterManager.GetParameter<ResetCKeyPINParameter>();
            CurrentPIN = change?.CurrentPIN.GetData() ?? reset?.PUK.GetData();
            ConfirmNewPIN = NewPIN = change?.NewPIN.GetData() ?? reset?.NewPIN.GetData();
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Set by the reset view: the current code typed is the PUK.
        /// </summary>
        public bool IsReset { get; set; }

        /// <summary>
        /// The current PIN, or the PUK on reset; the view sets the codes from its password boxes.
        /// </summary>
        public string CurrentPIN { get; set; }

        public string NewPIN { get; set; }

        public string ConfirmNewPIN { get; set; }

        public ICommand ConfirmationCommand { get; private set; }
        #endregion

        #region Private Methods
        private void OnConfirmationCommand(object parameter)
        {
            if (NewPIN != ConfirmNewPIN)
            {
                MessageDialogManager.ShowInformation(LanguageManager["PIN_CONFIRMATION_MISMATCH"]);
                return;
            }

            if (IsReset)
            {
                ParameterManager.AddParameter(new ResetCKeyPINParameter(new ProtectedString(CurrentPIN), new ProtectedString(NewPIN)));
            }
            else
            {
                ParameterManager.AddParameter(new ChangeCKeyPINParameter(new ProtectedString(CurrentPIN), new ProtectedString(NewPIN)));
            }

            ViewManager.CloseView(ViewID);
        }
        #endregion
    }
}
