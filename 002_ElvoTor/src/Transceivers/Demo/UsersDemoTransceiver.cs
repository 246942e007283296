using ElvoTor.DataModel;
using ElvoTor.DataModel.Sizes;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Transceivers.DatabaseTransceivers;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.Security;
using ElvoTor.ViewModels.Views.Users;
using System.Collections.Generic;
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
        /// Keyed by User instances, so lookups depend on User's equality. If it isn't overridden,
        /// only the same object reference finds the entry.
        /// </summary>
        private Dictionary<User, ProtectedString> mUsersPasswords = new Dictionary<User, ProtectedString>();
        private Dictionary<User, byte[]> mUsersRights = new Dictionary<User, byte[]>();

        public UsersDemoTransceiver()
        {

        }

        public void SetUserPassword(User user, ProtectedString newPassword)
        {
            // The stored value is compared as a BCrypt hash in authentication, so callers must
            // pass the hashed password here.
            mUsersPasswords[user] = newPassword;
        }

        public bool AuthenticateUserPassword(User user, ProtectedString password)
        {
            ProtectedString currentPassword;
            mUsersPasswords.TryGetValue(user, out currentPassword);

            // A user with no password set can never authenticate.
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
            // Rights are keyed by the User from the service for the current system, so the
            // idSystem in effect is always the current one.
            var user = GetUserByID(Context.ProgramContext.Current.System.CurrentSystem.ID, idUser);

            byte[] newRawValue = UserRightsParser.DataToRaw(items);

            mUsersRights[user] = newRawValue;
        }

        public UserRightItems GetUserRights(int idUser, Types.User.UserRole userRole)
        {
            var user = GetUserByID(Context.ProgramContext.Current.System.CurrentSystem.ID, idUser);

            byte[] currentRawValue;
            // When no rights were stored, currentRawValue stays null and RawToData receives null;
            // what that yields depends on the parser.
            bool b = mUsersRights.TryGetValue(user, out currentRawValue);

            UserRightItems userRightItems = new UserRightItems(idUser, userRole);
            UserRightsParser.RawToData(currentRawValue, idUser, userRole, ref userRightItems);

            return userRightItems;
        }
    }

    // @endcond

}
