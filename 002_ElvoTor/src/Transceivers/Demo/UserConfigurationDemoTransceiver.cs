using ElvoTor.DataModel;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Transceivers.DatabaseTransceivers;
using ElvoTor.Transceivers.Interfaces;
using System.Collections.Generic;
using System.Linq;

namespace ElvoTor.Transceivers.Demo
{
    // @cond HIDDEN_SYMBOLS

    /// <summary>
    /// Transceiver responsible for receiving data from the database for the UserConfiguration class in demo mode.
    /// </summary>
    public class UserConfigurationDemoTransceiver : UserConfigurationTransceiver, IUserConfigurationTransceiver
    {
        /// <summary>
        /// Keyed by user ID only, so the same user ID in two systems shares one entry.
        /// </summary>
        private Dictionary<int, UserConfiguration> mUserConfigurationsList = new Dictionary<int, UserConfiguration>();

        /// <summary>
        /// The system each user's configuration was last created or updated for, keyed by user ID.
        /// </summary>
        private Dictionary<int, int> mSystemsByUser = new Dictionary<int, int>();

        public UserConfigurationDemoTransceiver() : base()
        {

        }

        public void CreateUserConfiguration(int idSystem, int idUser, UserConfiguration userConfiguration)
        {
            // Dictionary.Add throws ArgumentException if a configuration for this user ID already
            // exists; use the update method to replace one.
            mUserConfigurationsList.Add(idUser, userConfiguration);
            mSystemsByUser[idUser] = idSystem;
        }

        public UserConfiguration GetUserConfiguration(int idSystem, int idUser)
        {
            UserConfiguration user;
            // Returns null when the user has no configuration.
            mUserConfigurationsList.TryGetValue(idUser, out user);
            return user;
        }

        public void UpdateUserConfiguration(int idSystem, int idUser, UserConfiguration userConfiguration)
        {
            // The indexer inserts when the key is missing, so update also works as create.
            mUserConfigurationsList[idUser] = userConfiguration;
            mSystemsByUser[idUser] = idSystem;
        }

        public void DeleteUserConfiguration(int idSystem, int idUser)
        {
            // Removing a user with no configuration is silently ignored.
            mUserConfigurationsList.Remove(idUser);
        }

        public void DeleteUserConfigurationBySystem(int idSystem)
        {
            foreach (int idUser in mSystemsByUser.Where(s => s.Value == idSystem).Select(s => s.Key).ToList())
            {
                mUserConfigurationsList.Remove(idUser);
                mSystemsByUser.Remove(idUser);
            }
        }
    }

    // @endcond

}
