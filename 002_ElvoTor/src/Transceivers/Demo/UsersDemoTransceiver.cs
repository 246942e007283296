/*
 * Keeps users, their passwords and their rights in memory for demo mode. User rows live in a
 * DemoRows store grouped by system. Passwords are held per User key, and rights per user ID in raw
 * form, converted by UserRightsParser on the way in and out. The IUsersService from the
 * ServiceLocator answers single-user lookup by ID rather than the store.
 */
using ElvoTor.DataModel;
using ElvoTor.DataModel.Sizes;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Transceivers.DatabaseTransceivers;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.Security;
using ElvoTor.ViewModels.Views.Users;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace ElvoTor.Transceivers.Demo
{
    // @cond HIDDEN_SYMBOLS

    /// <summary>
    /// Transceiver responsible for receiving data from the database for the Users class in demo mode.
    /// </summary>
    public class UsersDemoTransceiver : UsersTransceiver, IUsersTransceiver
    {
        /// <summary>
        /// A password is found only under a key equal, by the dictionary's equality for User, to
        /// the User it was set for.
        /// </summary>
        private Dictionary<User, ProtectedString> mUsersPasswords = new Dictionary<User, ProtectedString>();
        private Dictionary<int, byte[]> mUsersRights = new Dictionary<int, byte[]>();
        private readonly DemoRows<User, int> mRows = new DemoRows<User, int>();

        public UsersDemoTransceiver()
        {

        }

        public void SetUserPassword(User user, ProtectedString newPassword)
        {
            mUsersPasswords[user] = newPassword;
        }

        public string GetUserPassword(User user)
        {
            mUsersPasswords.TryGetValue(user, out ProtectedString password);
            return password?.GetData();
        }

        /// <summary>
        /// Returns false when no password was set for the user. Otherwise BCrypt.Verify hashes the
        /// given plain text with the salt held in the stored value and compares the results. For a
        /// match, SetUserPassword must have stored a BCrypt hash, not plain text.
        /// </summary>
        public bool AuthenticateUserPassword(User user, ProtectedString password)
        {
            ProtectedString currentPassword;
            mUsersPasswords.TryGetValue(user, out currentPassword);

            if (currentPassword == null)
                return false;

            // check if hash is valid
            return BCrypt.Net.BCrypt.Verify(password.GetData(), currentPassword.GetData());
        }

        public override User GetUserByID(int idSystem, int idUser)
        {
            return ServiceLocator.Current.GetService<Services.Interfaces.IUsersService>().GetUserByID(idSystem, idUser);
        }

        public void SetUserRights(int idUser, UserRightItems items)
        {
            // Rights are keyed by the user ID only, so they can be set while no system is current,
            // as a restore does.
            byte[] newRawValue = UserRightsParser.DataToRaw(items);

            mUsersRights[idUser] = newRawValue;
        }

        /// <summary>
        /// When nothing was stored for the user, the lookup leaves the raw value null, and
        /// RawToData receives null. The result starts as a fresh UserRightItems for the given user
        /// and role.
        /// </summary>
        public UserRightItems GetUserRights(int idUser, Types.User.UserRole userRole)
        {
            byte[] currentRawValue;
            bool b = mUsersRights.TryGetValue(idUser, out currentRawValue);

            UserRightItems userRightItems = new UserRightItems(idUser, userRole);
            UserRightsParser.RawToData(currentRawValue, idUser, userRole, ref userRightItems);

            return userRightItems;
        }

        public ObservableCollection<User> GetUsersBySystem(int idSystem)
        {
            return mRows.GetBySystem(idSystem);
        }

        public User CreateUser(User user)
        {
            return mRows.Save(user);
        }

        public void UpdateUser(User user)
        {
            mRows.Save(user);
        }

        /// <summary>
        /// Removes the row by the user's system and ID; the password and rights entries for the
        /// user are kept.
        /// </summary>
        public void DeleteUser(User user)
        {
            mRows.Delete(user.IDSystem, user.ID);
        }

        public void DeleteUsersBySystem(int idSystem)
        {
            mRows.DeleteBySystem(idSystem);
        }
    }

    // @endcond

}
