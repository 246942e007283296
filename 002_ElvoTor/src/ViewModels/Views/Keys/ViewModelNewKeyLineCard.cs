/*
 * Creates a key line. An empty KeyLine tied to the current system is bound directly to the view,
 * and Save hands that same object to CreateKeyLine and closes the view.
 */
using ElvoTor.Actions.Interfaces;
using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.Managers.Views.Commands.CommandsParameters;
using ElvoTor.Utils.Commands;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Bases;
using System.Windows.Input;

namespace ElvoTor.ViewModels.Views.Keys
{
    /// <summary>
    /// Card of a new key line of the current system, created through the key line actions on save.
    /// </summary>
    public class ViewModelNewKeyLineCard : ViewModelBase
    {
        #region Splash Methods
        public override void DeferredConstructor()
        {
            // IDSystem is taken once, from the system that is current when the card opens.
            KeyLine = new KeyLine() { IDSystem = ProgramContext.Current.System.CurrentSystem.ID };

            // The view edits KeyLine's own properties, so the check reads KeyLine.Name directly. A
            // blank or whitespace-only name keeps Save disabled.
            SaveCommand = new RelayCommand(OnSaveCommand, parameter => !string.IsNullOrWhiteSpace(KeyLine.Name));
            CloseViewCommandParams = new CloseViewCommandParams(ViewID);
            CloseVisible = true;
        }
        #endregion

        #region UI Binding Methods
        public KeyLine KeyLine { get; private set; }

        public ICommand SaveCommand { get; private set; }
        #endregion

        #region Private Methods
        private void OnSaveCommand(object parameter)
        {
            ServiceLocator.Current.GetService<IKeyLineActions>().CreateKeyLine(KeyLine);
            ViewManager.CloseView(ViewID);
        }
        #endregion
    }
}
