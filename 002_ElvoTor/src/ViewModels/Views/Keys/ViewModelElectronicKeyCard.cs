/*
 * Edits the name and markings of an electronic key in separate properties, so the key itself is
 * changed only when Save runs. Save writes the values back, sends the key to the electronic keys
 * service and closes the view.
 */
using ElvoTor.DataModel;
using ElvoTor.Managers.Views.Commands.CommandsParameters;
using ElvoTor.Parameters.Cards;
using ElvoTor.Services.Interfaces;
using ElvoTor.Utils.Commands;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Bases;
using System.Windows.Input;

namespace ElvoTor.ViewModels.Views.Keys
{
    /// <summary>
    /// Card of the electronic key of the ShowCardParameter: its kind, status, identity, holder,
    /// validity and schedule are shown, its name and markings are edited and saved through the
    /// electronic keys service.
    /// </summary>
    public class ViewModelElectronicKeyCard : ViewModelBase
    {
        #region Splash Methods
        public override void DeferredConstructor()
        {
            // The element of the ShowCardParameter must be an ElectronicKey. The as cast gives
            // null for any other type, and the reads that follow depend on the key.
            ElectronicKey = ParameterManager.GetParameter<ShowCardParameter>().Element as ElectronicKey;

            Name = ElectronicKey.Name;
            Marking = ElectronicKey.Marking;
            AltMarking = ElectronicKey.AltMarking;

            // Save stays enabled only while Name is not blank. The markings may be empty.
            SaveCommand = new RelayCommand(OnSaveCommand, parameter => !string.IsNullOrWhiteSpace(Name));
            CloseViewCommandParams = new CloseViewCommandParams(ViewID);
            CloseVisible = true;
        }
        #endregion

        #region UI Binding Methods
        public ElectronicKey ElectronicKey { get; private set; }

        public string Name { get; set; }

        public string Marking { get; set; }

        public string AltMarking { get; set; }

        public ICommand SaveCommand { get; private set; }
        #endregion

        #region Private Methods
        private void OnSaveCommand(object parameter)
        {
            ElectronicKey.Name = Name;
            ElectronicKey.Marking = Marking;
            ElectronicKey.AltMarking = AltMarking;

            ServiceLocator.Current.GetService<IElectronicKeysService>().UpdateElectronicKey(ElectronicKey);

            // The view closes only after the update call has returned.
            ViewManager.CloseView(ViewID);
        }
        #endregion
    }
}
