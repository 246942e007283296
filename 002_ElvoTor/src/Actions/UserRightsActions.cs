using System;
using System.Linq;
using ElvoTor.Actions.Base;
using ElvoTor.Actions.Interfaces;
using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.User;
using ElvoTor.Types.UserRights;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.Actions
{
    /// <summary>
    /// Checks the rights of the user logged in: a supervisor holds them all; any other user holds
    /// what the rights tree loaded at his login gives, each right No until it is set otherwise.
    /// </summary>
    public class UserRightsActions : ActionsBase, IUserRightsActions
    {
        /// <summary>
        /// Returns if the user may edit the item (its Full/Yes option is checked); where not,
        /// tells so if asked.
        /// </summary>
        public bool CheckEditUserRight(UserRightItemType itemType, bool showMessage)
        {
            return CheckUserRight(itemType, showMessage, item => !item.HideNoChecked && !item.ViewChecked);
        }

        /// <summary>
        /// Returns if the user may view the item (its Hide/No option is not checked); where not,
        /// tells so if asked.
        /// </summary>
        public bool CheckViewUserRight(UserRightItemType itemType, bool showMessage)
        {
            return CheckUserRight(itemType, showMessage, item => !item.HideNoChecked);
        }

        /// <summary>
        /// Returns the rights of a user as stored, or the tree of all rights set to No where none
        /// are stored.
        /// </summary>
        public UserRightItems GetUserRights(User user)
        {
            UserRightItems rights = ServiceLocator.Current.GetService<IUsersService>().GetUserRights(user.ID, user.Role);
            if (rights.Items.Count == 0)
            {
                foreach (UserRightItemType itemType in Enum.GetValues(typeof(UserRightItemType)))
                {
                    rights.Items.AddUserRight(new UserRightBooleanItem(itemType, LanguageManager[itemType.ToString()], string.Empty, true, true, false, true, true, false));
                }
            }

            return rights;
        }

        private bool CheckUserRight(UserRightItemType itemType, bool showMessage, Func<UserRightItem, bool> granted)
        {
            User user = ProgramContext.Current.Authentication.AuthenticatedUser;
            if (user.Role == UserRole.Supervisor)
            {
                return true;
            }

            UserRightItems rights = ProgramContext.Current.Authentication.UserRights;
            UserRightItem item = rights == null ? null : rights.Items.FirstOrDefault(right => right.ItemType == itemType);
            if (item != null && granted(item))
            {
                return true;
            }

            LogManager.LogTechnical("User " + user.ID + " has no right for " + itemType);
            if (showMessage)
            {
                MessageDialogManager.ShowInformation(LanguageManager["You do not have the rights for this operation"]);
            }

            return false;
        }
    }
}
