/*
 * Lets the user rename and re-mark a remote PD taken from a list item. DeferredConstructor copies
 * the PD's name and marking into local fields, and the view edits those fields. The adapter is
 * written only on save, so closing without saving leaves it unchanged. Save stays enabled while
 * the name holds more than white space.
 */
using ElvoTor.DataModel;
using ElvoTor.DataModel.Lists.RemoteList;
using ElvoTor.Managers.Views.Commands.CommandsParameters;
using ElvoTor.Parameters.Cards;
using ElvoTor.Utils.Commands;
using ElvoTor.ViewModels.Bases;
using System.Windows.Input;

namespace ElvoTor.ViewModels.Views.Remote
{
    /// <summary>
    /// Card of the remote PD of the list item in the ShowCardParameter: its data is shown, and its
    /// name and marking, once saved, go to the list item, which stores them.
    /// </summary>
    public class ViewModelRemotePDCard : ViewModelBase
    {
        #region Fields
        private RemoteListItemRemotePDAdapter _adapter;
        private string _name;
        private string _marking;
        #endregion

        #region Splash Methods
        public override void DeferredConstructor()
        {
            // Requires a ShowCardParameter whose element is a RemoteListItemRemotePDAdapter; the
            // explicit cast throws for any other element.
            _adapter = (RemoteListItemRemotePDAdapter)ParameterManager.GetParameter<ShowCardParameter>().Element;
            // Both values are read through RemotePD, which returns the adapter's underlying PD.
            _name = RemotePD.Name;
            _marking = RemotePD.Marking;

            SaveCommand = new RelayCommand(OnSaveCommand, parameter => !string.IsNullOrWhiteSpace(Name));
            CloseViewCommandParams = new CloseViewCommandParams(ViewID);
            CloseVisible = true;
        }
        #endregion

        #region UI Binding Methods
        public RemotePD RemotePD
        {
            get { return _adapter.UnderlyingRemotePD; }
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; Changed(nameof(Name)); }
        }

        public string Marking
        {
            get { return _marking; }
            set { _marking = value; Changed(nameof(Marking)); }
        }

        public ICommand SaveCommand { get; private set; }
        #endregion

        #region Private Methods
        private void OnSaveCommand(object parameter)
        {
            // The new values are written through the adapter, not onto RemotePD directly, so the
            // list item receives them.
            _adapter.Name = Name;
            _adapter.Marking = Marking;
            ViewManager.CloseView(ViewID);
        }
        #endregion
    }
}
