/*
 * Offers a choice between keys and cylinders as two options backed by one flag, _keysChecked, so
 * exactly one of them is true at any time; keys start chosen. Confirming maps the flag to a
 * SelectionKeyCylinderType in a SelectionKeysOrCylindersParameter and closes the view.
 */
using ElvoTor.Managers.Views.Commands.CommandsParameters;
using ElvoTor.Parameters.Lockchart;
using ElvoTor.Types.Lockchart;
using ElvoTor.Utils.Commands;
using ElvoTor.ViewModels.Bases;
using System.Windows.Input;

namespace ElvoTor.ViewModels.Views.Lockchart
{
    /// <summary>
    /// Asks whether the keys or the cylinders of the lockchart are meant and leaves the choice in
    /// a SelectionKeysOrCylindersParameter; a cancel leaves none.
    /// </summary>
    public class ViewModelSelectKeysOrCylinders : ViewModelBase
    {
        #region Fields
        private bool _keysChecked = true;
        #endregion

        #region Splash Methods
        public override void DeferredConstructor()
        {
            ConfirmationCommand = new RelayCommand(OnConfirmationCommand);
            CloseViewCommandParams = new CloseViewCommandParams(ViewID);
            CloseVisible = true;
        }
        #endregion

        #region UI Binding Methods
        public bool KeysChecked
        {
            get { return _keysChecked; }
            // Both names are raised because CylindersChecked is derived from the same field.
            set { _keysChecked = value; Changed(nameof(KeysChecked)); Changed(nameof(CylindersChecked)); }
        }

        public bool CylindersChecked
        {
            get { return !_keysChecked; }
            // Setting CylindersChecked false selects Key, and setting it true selects Cylinder.
            set { KeysChecked = !value; }
        }

        public ICommand ConfirmationCommand { get; private set; }
        #endregion

        #region Private Methods
        private void OnConfirmationCommand(object parameter)
        {
            // KeysChecked true gives Key, and false gives Cylinder.
            ParameterManager.AddParameter(new SelectionKeysOrCylindersParameter(KeysChecked ? SelectionKeyCylinderType.Key : SelectionKeyCylinderType.Cylinder));
            ViewManager.CloseView(ViewID);
        }
        #endregion
    }
}
