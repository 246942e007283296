/*
 * Edits a user's rights, loaded through the user rights actions for the user in the
 * ShowCardParameter. Rights is set once and never replaced, so the view's edits land on that
 * object. Save sends the user's ID and the whole Rights object to the users service. On success
 * the view closes. On any exception it logs, shows an error and stays open, so the user can try
 * again.
 */
using ElvoTor.Actions.Interfaces;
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
    /// Sets the rights of the user given in a ShowCardParameter: each right is No (Hide/No
    /// checked) or Yes; they are saved through the users service.
    /// </summary>
    public class ViewModelSetUserRights : ViewModelBase
    {
        #region Splash Methods
        public override void DeferredConstructor()
        {
            User = (User)ParameterManager.GetParameter<ShowCardParameter>().Element;
            Rights = ServiceLocator.Current.GetService<IUserRightsActions>().GetUserRights(User);
            SaveCommand = new RelayCommand(OnSaveCommand);
            CloseViewCommandParams = new CloseViewCommandParams(ViewID);
            CloseVisible = true;
        }
        #endregion

        #region UI Binding Methods
        public User User { get; private set; }

        public UserRightItems Rights { get; private set; }

        public ICommand SaveCommand { get; private set; }
        #endregion

        #region Private Methods
        private void OnSaveCommand(object parameter)
        {
            try
            {
                // CloseView comes after SetUserRights in the same try block, so a throwing save
                // never closes the view.
                ServiceLocator.Current.GetService<IUsersService>().SetUserRights(User.ID, Rights);
                ViewManager.CloseView(ViewID);
            }
            catch (Exception ex)
            {
                LogManager.LogException(ex);
                // The message key is the English sentence itself, looked up through
                // LanguageManager.
                MessageDialogManager.ShowError(LanguageManager["There was an error updating the user. Please try again"]);
            }
        }
        #endregion
    }
}
