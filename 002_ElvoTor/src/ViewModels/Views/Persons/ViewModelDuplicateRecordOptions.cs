/*
 * Asks how an import handles a person whose number is already in use, showing that person's number
 * and name from an optional SetupDuplicateRecordParameter. Skip, Overwrite and Edit are three
 * separate flags, with Skip starting true, alongside ApplyToAll and the new number. Both confirm
 * and close add a SelectedOptionsDuplicateRecordParameter before closing. Confirm passes a first
 * argument of false with the chosen options, and close passes true with every option false.
 */
using ElvoTor.DataModel;
using ElvoTor.Managers.Views.Commands.CommandsParameters;
using ElvoTor.Parameters.Cards;
using ElvoTor.Utils.Commands;
using ElvoTor.ViewModels.Bases;
using System.Windows.Input;

namespace ElvoTor.ViewModels.Views.Persons
{
    /// <summary>
    /// Asks what the import does with a person whose number is already taken: skip it, overwrite
    /// the person that has the number, or import it under a new number, for this person or for
    /// all; it always leaves a SelectedOptionsDuplicateRecordParameter, Canceled on a cancel.
    /// </summary>
    public class ViewModelDuplicateRecordOptions : ViewModelBase
    {
        #region Fields
        private Person _person;
        private bool _skip = true;
        private bool _overwrite;
        /// <summary>
        /// Each option has its own field and setter, and no setter clears the others.
        /// </summary>
        private bool _edit;
        private bool _applyToAll;
        private string _newNumber = "";
        #endregion

        #region Splash Methods
        public override void DeferredConstructor()
        {
            if (ParameterManager.ExistsParameter<SetupDuplicateRecordParameter>())
            {
                _person = ParameterManager.GetParameter<SetupDuplicateRecordParameter>().Person;
            }

            // Confirm needs a non-blank NewNumber only when Edit is set. For example, Edit true
            // with only spaces typed keeps confirm disabled.
            ConfirmationCommand = new RelayCommand(OnConfirmationCommand, parameter => !Edit || !string.IsNullOrWhiteSpace(NewNumber));
            CloseViewCommandParams = new CloseViewCommandParams(ViewID);
            // CloseViewCommand is replaced so that closing goes through OnCancelCommand and still
            // leaves a parameter.
            CloseViewCommand = new RelayCommand(OnCancelCommand);
            CloseVisible = true;
        }
        #endregion

        #region UI Binding Methods
        public string PersonNumber => _person?.Number;

        /// <summary>
        /// Trim removes the space left by a missing name part. For example, an empty first name and
        /// a last name X give "X".
        /// </summary>
        public string PersonName => _person == null ? null : (_person.FirstName + " " + _person.LastName).Trim();

        public bool Skip
        {
            get { return _skip; }
            set { _skip = value; Changed(nameof(Skip)); }
        }

        public bool Overwrite
        {
            get { return _overwrite; }
            set { _overwrite = value; Changed(nameof(Overwrite)); }
        }

        public bool Edit
        {
            get { return _edit; }
            set { _edit = value; Changed(nameof(Edit)); }
        }

        public bool ApplyToAll
        {
            get { return _applyToAll; }
            set { _applyToAll = value; Changed(nameof(ApplyToAll)); }
        }

        public string NewNumber
        {
            get { return _newNumber; }
            set { _newNumber = value; Changed(nameof(NewNumber)); }
        }

        public ICommand ConfirmationCommand { get; private set; }
        #endregion

        #region Private Methods
        private void OnConfirmationCommand(object parameter)
        {
            // NewNumber is passed only with Edit. Otherwise an empty string is sent, even if text
            // was typed.
            ParameterManager.AddParameter(new SelectedOptionsDuplicateRecordParameter(false, Skip, Overwrite, Edit, ApplyToAll, Edit ? NewNumber : ""));
            ViewManager.CloseView(ViewID);
        }

        private void OnCancelCommand(object parameter)
        {
            ParameterManager.AddParameter(new SelectedOptionsDuplicateRecordParameter(true, false, false, false, false, ""));
            ViewManager.CloseView(ViewID);
        }
        #endregion
    }
}
