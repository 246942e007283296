/*
 * Edits the notes of a user given in a ShowCardParameter. The notes are copied into Notes, so the
 * user object changes only on save. Save writes the notes onto the user and updates the user
 * through the users service. If the update throws, the old notes are put back, the error is logged
 * and shown, and the view stays open.
 */
using ElvoTor.DataModel;
using ElvoTor.Managers.Views.Commands.CommandsParameters;
using ElvoTor.Parameters.Cards;
using ElvoTor.Services.Interfaces;
using ElvoTor.Utils.Commands;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Bases;
using System;
using System.Windows.Input;

namespace ElvoTor.ViewModels.Views.Users
{
    /// <summary>
    /// Card of the user given in a ShowCardParameter; his notes are saved through the users
    /// service.
    /// </summary>
    public class ViewModelUserCard : ViewModelBase
    {
        #region Splash Methods
        public override void DeferredConstructor()
        {
            User = (User)ParameterManager.GetParameter<ShowCardParameter>().Element;
            Notes = User.Notes;
            SaveCommand = new RelayCommand(OnSaveCommand);
            CloseViewCommandParams = new CloseViewCommandParams(ViewID);
            CloseVisible = true;
        }
        #endregion

        #region UI Binding Methods
        public User User { get; private set; }

        public string Notes { get; set; }

        public ICommand SaveCommand { get; private set; }
        #endregion

        #region Private Methods
        private void OnSaveCommand(object parameter)
        {
            // The previous notes are kept so the user object can be restored when the update
            // throws.
            string notes = User.Notes;
            try
            {
                User.Notes = Notes;
                ServiceLocator.Current.GetService<IUsersService>().UpdateUser(User);
                ViewManager.CloseView(ViewID);
            }
            catch (Exception ex)
            {
                // The rollback leaves the user as it was before save, while Notes still holds the
                // edited text for another try.
                User.Notes = notes;
                LogManager.LogException(ex);
                MessageDialogManager.ShowError(LanguageManager["There was an error updating the user. Please try again"]);
            }
        }
        #endregion
    }
}
