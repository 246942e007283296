/*
 * Edits a mechanical key's name, markings and notes in properties of its own, so the key is left
 * untouched until Save. Save copies the values onto the key held in _mechanicalKey, passes it to
 * UpdateMechanicalKey of the mechanical key actions and closes the view.
 */
using ElvoTor.Actions.Interfaces;
using ElvoTor.DataModel;
using ElvoTor.Managers.Views.Commands.CommandsParameters;
using ElvoTor.Parameters.Cards;
using ElvoTor.Utils.Commands;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Bases;
using System.Windows.Input;

namespace ElvoTor.ViewModels.Views.Keys
{
    /// <summary>
    /// Card of the mechanical key of the ShowCardParameter: its name, markings and notes are
    /// edited and saved through the mechanical key actions.
    /// </summary>
    public class ViewModelMechanicalKeyCard : ViewModelBase
    {
        #region Fields
        /// <summary>
        /// Holds the key from the ShowCardParameter. It is private, so the view binds only to the
        /// edited copies.
        /// </summary>
        private MechanicalKey _mechanicalKey;
        #endregion

        #region Splash Methods
        public override void DeferredConstructor()
        {
            _mechanicalKey = ParameterManager.GetParameter<ShowCardParameter>().Element as MechanicalKey;

            Name = _mechanicalKey.Name;
            Marking = _mechanicalKey.Marking;
            AltMarking = _mechanicalKey.AltMarking;
            Notes = _mechanicalKey.Notes;

            // Only Name must be non-blank. The markings and notes may be empty.
            SaveCommand = new RelayCommand(OnSaveCommand, parameter => !string.IsNullOrWhiteSpace(Name));
            CloseViewCommandParams = new CloseViewCommandParams(ViewID);
            CloseVisible = true;
        }
        #endregion

        #region UI Binding Methods
        public string Name { get; set; }

        public string Marking { get; set; }

        public string AltMarking { get; set; }

        public string Notes { get; set; }

        public ICommand SaveCommand { get; private set; }
        #endregion

        #region Private Methods
        private void OnSaveCommand(object parameter)
        {
            _mechanicalKey.Name = Name;
            _mechanicalKey.Marking = Marking;
            _mechanicalKey.AltMarking = AltMarking;
            _mechanicalKey.Notes = Notes;

            // All four fields are set before the update, so the actions receive the key with every
            // edit applied.
            ServiceLocator.Current.GetService<IMechanicalKeyActions>().UpdateMechanicalKey(_mechanicalKey);

            ViewManager.CloseView(ViewID);
        }
        #endregion
    }
}
