/*
 * Declares user storage per system; passwords go in as ProtectedString, while rights are keyed by
 * the user ID alone, with no system ID.
 */
using ElvoTor.DataModel;
using ElvoTor.Types.User;
using ElvoTor.Utils.Security;
using System.Collections.ObjectModel;

namespace ElvoTor.Transceivers.Interfaces
{
    /// <summary>
    /// Users of a system, their passwords and their rights.
    /// </summary>
    public interface IUsersTransceiver
    {
        ObservableCollection<User> GetUsersBySystem(int idSystem);
        User GetUserByID(int idSystem, int idUser);
        User CreateUser(User user);
        void UpdateUser(User user);
        void DeleteUser(User user);
        void DeleteUsersBySystem(int idSystem);
        void SetUserPassword(User user, ProtectedString newPassword);
        string GetUserPassword(User user);
        /// <summary>
        /// Checks a given password for a user and returns true or false; like SetUserPassword, it
        /// takes the password as a ProtectedString.
        /// </summary>
        bool AuthenticateUserPassword(User user, ProtectedString password);
        void SetUserRights(int idUser, UserRightItems items);
        /// <summary>
        /// Needs the UserRole as well as the user ID, while SetUserRights takes only the ID.
        /// </summary>
        UserRightItems GetUserRights(int idUser, UserRole userRole);
    }
}
