/*
 * Backs the start-up waiting screen, exposing a fixed wait caption and a close command.
 * DeferredConstructor and Dispose follow the same initializer layout as the other view models in
 * this folder.
 */
using ElvoTor.Managers.Views.Commands;
using ElvoTor.Managers.Views.Commands.CommandsParameters;
using ElvoTor.Properties;
using ElvoTor.Utils.Commands;
using ElvoTor.ViewModels.Bases;

namespace ElvoTor.ViewModels.Views.General
{
    using Resources = ElvoTor.Properties.Resources;

    public class ViewModelStart : ViewModelBase
    {
        public ViewModelStart()
        {

        }

        #region Splash Methods
        public override void DeferredConstructor()
        {
            InitializeCommands();
            InitializeText();
            InitializeSplashAttributes();
            InitializeMessageSubscriptions();
        }

        public override void Dispose()
        {
            DisposeMessageSubscriptions();
        }
        #endregion

        #region UI Bindings Methods
        #region Launching
        public string ProgressText
        {
            // Read straight from the resource class on every access, not through LanguageManager;
            // since it never changes, no change notification is needed.
            get => Resources.WAIT;
        }
        #endregion

        #endregion

        #region Private Methods

        private void InitializeText()
        {
        }

        private void InitializeSplashAttributes()
        {
            // The close parameters carry this view's ID for the close command.
            CloseViewCommandParams = new CloseViewCommandParams(ViewID);
        }

        private void InitializeCommands()
        {
            // Replaces the base close command with one that forwards to a new CloseViewCommand.
            CloseViewCommand = new RelayCommand(OnCloseCommand);
        }

        #region Execute Methods
        private void OnCloseCommand(object parameter)
        {
            // A new CloseViewCommand is created on each call and given the binding's parameter
            // unchanged.
            new CloseViewCommand().Execute(parameter);
        }

        #endregion

        #region Message Methods

        private void InitializeMessageSubscriptions()
        {
        }

        private void DisposeMessageSubscriptions()
        {
        }

        #endregion
        #endregion

    }
}
