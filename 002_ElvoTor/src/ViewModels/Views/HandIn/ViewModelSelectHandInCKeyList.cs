/*
 * Lets the user pick one of the C-Keys that ICKeysService offers for hand-in in the system
 * currently open in ProgramContext, and type a text for it. Confirming builds a HandIn record from
 * the key's system and hand-out IDs and the current local time, then passes it to IHandInActions.
 * The view closes only when that call returns true; otherwise it stays open with the selection
 * kept.
 */
using ElvoTor.Actions.Interfaces;
using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.Managers.Views.Commands.CommandsParameters;
using ElvoTor.Services.Interfaces;
using ElvoTor.Utils.Commands;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Bases;
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace ElvoTor.ViewModels.Views.HandIn
{
    /// <summary>
    /// Lists the handed-out C-Keys of the current system; the chosen one is handed in with the
    /// text given through the hand-in actions, and the view closes once it is.
    /// </summary>
    public class ViewModelSelectHandInCKeyList : ViewModelBase
    {
        #region Fields
        private CKey _selectedItem;
        private string _handInText = "";
        #endregion

        #region Splash Methods
        public override void DeferredConstructor()
        {
            // The list is read once here and is not refreshed while the view is open.
            Items = ServiceLocator.Current.GetService<ICKeysService>().GetCKeysForHandIn(ProgramContext.Current.System.CurrentSystem.ID);

            // Confirmation is enabled only while a key is selected, which the SelectedItem access
            // in OnConfirmationCommand relies on.
            ConfirmationCommand = new RelayCommand(OnConfirmationCommand, parameter => SelectedItem != null);
            CloseViewCommandParams = new CloseViewCommandParams(ViewID);
            CloseVisible = true;
        }
        #endregion

        #region UI Binding Methods
        public ObservableCollection<CKey> Items { get; private set; }

        public CKey SelectedItem
        {
            get { return _selectedItem; }
            set { _selectedItem = value; Changed(nameof(SelectedItem)); }
        }

        public string HandInText
        {
            get { return _handInText; }
            set { _handInText = value; Changed(nameof(HandInText)); }
        }

        public ICommand ConfirmationCommand { get; private set; }
        #endregion

        #region Private Methods
        private void OnConfirmationCommand(object parameter)
        {
            // A null text becomes an empty string, and DateTime.Now gives local time.
            DataModel.HandIn handIn = new DataModel.HandIn { IDSystem = SelectedItem.IDSystem, CreationDateTime = DateTime.Now, IDHandOut = SelectedItem.IDHandOut, HandInText = HandInText ?? "" };

            if (ServiceLocator.Current.GetService<IHandInActions>().HandInCKey(handIn, false))
            {
                ViewManager.CloseView(ViewID);
            }
        }
        #endregion
    }
}
