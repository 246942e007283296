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
        /// Keyed by user ID only; idSystem is ignored throughout, so the same user ID in two
        /// systems shares one entry.
        /// </summary>
        private Dictionary<int, UserConfiguration> mUserConfigurationsList = new Dictionary<int, UserConfiguration>();

        public UserConfigurationDemoTransceiver() : base()
        {

        }

        public void CreateUserConfiguration(int idSystem, int idUser, UserConfiguration userConfiguration)
        {
            // Dictionary.Add throws ArgumentException if a configuration for this user ID already
            // exists; use the update method to replace one.
            mUserConfigurationsList.Add(idUser, userConfiguration);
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
        }

        public void DeleteUserConfiguration(int idSystem, int idUser)
        {
            // Removing a user with no configuration is silently ignored.
            bool b = mUserConfigurationsList.Remove(idUser);
        }

        public void DeleteUserConfigurationBySystem(int idSystem)
        {
            // Keyed by user ID only, so the configurations of every system go.
            mUserConfigurationsList.Clear();
        }
    }

    // @endcond

}
