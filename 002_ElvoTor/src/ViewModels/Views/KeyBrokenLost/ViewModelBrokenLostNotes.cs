/*
 * Collects free-text notes and, on confirmation, adds them as a BrokenLostNotesParameter before
 * closing, so the parameter is present once the view is gone. Nothing is checked, so empty notes
 * are accepted.
 */
using ElvoTor.Managers.Views.Commands.CommandsParameters;
using ElvoTor.Parameters.KeyBrokenLost;
using ElvoTor.Utils.Commands;
using ElvoTor.ViewModels.Bases;
using System.Windows.Input;

namespace ElvoTor.ViewModels.Views.KeyBrokenLost
{
    /// <summary>
    /// Asks for the notes of a broken, lost or returned element and leaves them in a
    /// BrokenLostNotesParameter; a cancel leaves none.
    /// </summary>
    public class ViewModelBrokenLostNotes : ViewModelBase
    {
        #region Fields
        private string _notes = "";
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
            // A null from the binding is stored as an empty string, so the parameter never holds
            // null.
            ParameterManager.AddParameter(new BrokenLostNotesParameter(Notes ?? ""));
            ViewManager.CloseView(ViewID);
        }
        #endregion
    }
}
