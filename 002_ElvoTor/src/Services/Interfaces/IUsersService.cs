using ElvoTor.DataModel;
using ElvoTor.Types.User;
using System.Collections.ObjectModel;

namespace ElvoTor.Services.Interfaces
{
    /// <summary>
    /// Data service for the users of a system and their rights.
    /// </summary>
    public interface IUsersService
    {
        bool DataLoaded { get; set; }
        ObservableCollection<User> GetUsersBySystem(int idSystem);
        /// <summary>
        /// Reads the user from the database rather than from the cache.
        /// </summary>
        User GetUserInDatabaseByID(int idSystem, int idUser);
        void UpdateUser(User user);
        void DeleteUser(User user);
        User GetUserByID(int idSystem, int id);
        void Reset(int idSystem);
        User GetApproverUser(int idSystem);
        void SetUserRights(int idUser, UserRightItems items);
        UserRightItems GetUserRights(int idUser, UserRole userRole);
        /// <summary>
        /// Adds the user to the cache only.
        /// </summary>
        void AddDemoUser(User user);
    }
}
