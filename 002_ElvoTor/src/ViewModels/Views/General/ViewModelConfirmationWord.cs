/*
 * Asks the user to type a given word to confirm an action, and reports the outcome through the
 * parameter manager. The expected word is read from a ConfirmationWordParameter during
 * DeferredConstructor. The result is published as a ConfirmationWordResultParameter: Correct on a
 * match, or Canceled when the view is closed. A mismatch adds no result and leaves the view open
 * with a notice.
 */
using ElvoTor.Managers.Views.Commands;
using ElvoTor.Managers.Views.Commands.CommandsParameters;
using ElvoTor.Parameters.General;
using ElvoTor.Properties;
using ElvoTor.Types.Confirmation;
using ElvoTor.Utils.Commands;
using ElvoTor.ViewModels.Bases;
using System;
using System.Windows.Input;

namespace ElvoTor.ViewModels.Views.General
{
    using Resources = ElvoTor.Properties.Resources;

    public class ViewModelConfirmationWord : ViewModelBase
    {
        public const string VIEW_ID = "ViewConfirmationWord";

        #region Fields
        private string _messageText;
        /// <summary>
        /// Both start as empty strings rather than null, so the comparison in OnConfirmationCommand
        /// has strings to work with even before anything is typed.
        /// </summary>
        private string _word = "";
        private string _correctWord = "";
        private ICommand _confirmationCommand;
        #endregion

        #region Constructors

        public ViewModelConfirmationWord()
        {

        }

        #endregion

        #region Splash Methods

        public override void DeferredConstructor()
        {
            InitializeCommands();
            InitializeText();
            InitializeSplashAttributes();
        }
        #endregion

        #region UI Binding Methods

        public ICommand ConfirmationCommand
        {
            get => _confirmationCommand;
            set => _confirmationCommand = value;
        }

        public string MessageText => _messageText;

        public string Word
        {
            get => _word;
            set
            {
                // Input is stored in capitals and the change is announced, so the bound text box
                // shows capitals as the user types.
                _word = value.ToUpper();
                Changed(nameof(Word));
            }
        }

        #endregion

        #region Private Methods

        private void InitializeText()
        {
            var par = ParameterManager.GetParameter<ConfirmationWordParameter>();

            _correctWord = par.Word;
            // The message shows the expected word in capitals, matching how typed input is
            // displayed.
            _messageText = string.Format(LanguageManager[nameof(Resources.CONFIRMATION_WORD_MESSAGE)], _correctWord.ToUpper());
        }

        private void InitializeSplashAttributes()
        {
            CloseVisible = true;
        }

        private void InitializeCommands()
        {
            ConfirmationCommand = new RelayCommand(OnConfirmationCommand);
            CloseViewCommandParams = new CloseViewCommandParams(ViewID);
            // Replaces the base close command so that closing the view also records a Canceled
            // result.
            CloseViewCommand = new RelayCommand(OnCancelCommand);
        }

        #region Execute Methods

        private void OnConfirmationCommand(object parameter)
        {
            // Both sides are upper-cased with the invariant culture. So "Delete" as typed (stored
            // as "DELETE") matches an expected word of "delete".
            if (Word.ToUpperInvariant().Equals(_correctWord.ToUpperInvariant()))
            {
                // The result is added before the view closes, so whoever waits on the dialog finds
                // it once the view is gone.
                ParameterManager.AddParameter(
                    new ConfirmationWordResultParameter(
                        ConfirmationResultType.Correct));
                ViewManager.CloseView(ViewID);
            }
            else
            {
                // A wrong word only shows a notice; no result parameter is added and the view
                // stays open for another try.
                MessageDialogManager.ShowInformation(LanguageManager[nameof(Resources.CONFIRMATION_WORD_INCORRECT)]);
            }
        }

        private void OnCancelCommand(object parameter)
        {
            ParameterManager.AddParameter(
                new ConfirmationWordResultParameter(
                    ConfirmationResultType.Canceled));
            ViewManager.CloseView(ViewID);
        }

        #endregion

        #endregion
    }
}
