using ElvoTor.DataModel;
using ElvoTor.Managers.Views.Commands.CommandsParameters;
using ElvoTor.Parameters.KeyBrokenLost;
using ElvoTor.Types.CKeys;
using ElvoTor.Types.Keys;
using ElvoTor.Utils.Commands;
using ElvoTor.ViewModels.Bases;
using System.Windows.Input;

namespace ElvoTor.ViewModels.Views.KeyBrokenLost
{
    /// <summary>
    /// Asks whether a broken or lost key that comes back to the system goes back to stock or stays
    /// handed out to its holder; it leaves the status chosen, a CKeyStatus for a CKey and a
    /// KeyStatus for any other key, in a ReturnToSystemOptionsParameter; a cancel leaves none.
    /// </summary>
    public class ViewModelReturnToSystemOptions : ViewModelBase
    {
        #region Fields
        private object _key;
        private bool _inStockChecked = true;
        #endregion

        #region Splash Methods
        public override void DeferredConstructor()
        {
            if (ParameterManager.ExistsParameter<SetupReturnToSystemOptionsParameter>())
            {
                _key = ParameterManager.GetParameter<SetupReturnToSystemOptionsParameter>().Key;
            }

            ConfirmationCommand = new RelayCommand(OnConfirmationCommand);
            CloseViewCommandParams = new CloseViewCommandParams(ViewID);
            CloseVisible = true;
        }
        #endregion

        #region UI Binding Methods
        public bool InStockChecked
        {
            get { return _inStockChecked; }
            set { _inStockChecked = value; Changed(nameof(InStockChecked)); Changed(nameof(HandedOutChecked)); }
        }

        public bool HandedOutChecked
        {
            get { return !_inStockChecked; }
            set { InStockChecked = !value; }
        }

        public ICommand ConfirmationCommand { get; private set; }
        #endregion

        #region Private Methods
        private void OnConfirmationCommand(object parameter)
        {
            object keyStatus;

            if (_key is CKey)
            {
                keyStatus = InStockChecked ? CKeyStatus.InStock : CKeyStatus.HandedOut;
            }
            else
            {
                keyStatus = InStockChecked ? KeyStatus.InStock : KeyStatus.HandedOut;
            }

            ParameterManager.AddParameter(new ReturnToSystemOptionsParameter(keyStatus));
            ViewManager.CloseView(ViewID);
        }
        #endregion
    }
}
