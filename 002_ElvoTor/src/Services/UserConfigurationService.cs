using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.Managers.Logs;
using ElvoTor.Managers.Logs.Interfaces;
using ElvoTor.Services.Base;
using ElvoTor.Services.Interfaces;
using ElvoTor.Transceivers;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.Services {
    /// <summary>
    /// User configuration service
    /// </summary>
    public class UserConfigurationService : ServiceBase, IUserConfigurationService {
        #region Constructor

        public UserConfigurationService() {
        }

        #endregion

        #region Class members

        /// <summary>
        /// User configuration transceiver
        /// </summary>
        IUserConfigurationTransceiver transceiver = null;
        /// <summary>
        /// Current User configuration
        /// </summary>
        UserConfiguration userConfiguration = null;

        #endregion

        #region Properties

        /// <summary>
        /// Gets the user configuration transceiver
        /// </summary>
        IUserConfigurationTransceiver Transceiver {
            get {
                if (transceiver == null) {
                    // Resolved on first use rather than in the constructor, so the service can be
                    // created before the locator has the transceiver registered.
                    transceiver = ServiceLocator.Current.GetService<IUserConfigurationTransceiver>();
                }
                return transceiver;
            }
        }

        /// <summary>
        /// Gets or sets the user configuration; a user with none stored, as a user created in the
        /// program, gets the default configuration stored
        /// </summary>
        public UserConfiguration UserConfiguration {
            get {
                if (userConfiguration == null) {
                    // Loaded only on first access, for the current system and the authenticated
                    // user; it stays cached until GetUserConfiguration, Update or Delete replaces
                    // it.
                    int idSystem = ProgramContext.Current.System.CurrentSystem.ID;
                    int idUser = ProgramContext.Current.Authentication.AuthenticatedUser.ID;
                    userConfiguration = GetUserConfiguration(idSystem, idUser);
                    if (userConfiguration == null) {
                        userConfiguration = new UserConfiguration();
                        Transceiver.CreateUserConfiguration(idSystem, idUser, userConfiguration);
                    }
                }
                return userConfiguration;
            }
            private set {
                userConfiguration = value;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Gets the user configuration from the database.
        /// </summary>
        /// <returns>The user configuration</returns>
        public UserConfiguration GetUserConfiguration(int idSystem, int idUser) {
            // Every call overwrites the cached configuration, so fetching another system or user
            // also changes what the UserConfiguration property returns.
            LogManager.LogTechnical("GetUserConfiguration idSystem: " + idSystem.ToString() + " idUser:" + idUser.ToString());
            userConfiguration = Transceiver.GetUserConfiguration(idSystem, idUser);
            return userConfiguration;
        }

        /// <summary>
        /// Updates the user configuration
        /// </summary>
        /// <param name="userConfiguration">The user configuration to be updated</param>
        public void UpdateUserConfiguration(int idSystem, int idUser, UserConfiguration userConfiguration) {
            LogManager.LogTechnical("UpdateUserConfiguration");
            Transceiver.UpdateUserConfiguration(idSystem, idUser, userConfiguration);
            // The cache is set only after the transceiver call returns, so a failing update leaves
            // the previous configuration in place.
            this.userConfiguration = userConfiguration;
        }

        /// <summary>
        /// Deletes the user configuration
        /// </summary>
        public void DeleteUserConfiguration(int idSystem, int idUser) {
            LogManager.LogTechnical("DeleteUserConfiguration");
            Transceiver.DeleteUserConfiguration(idSystem, idUser);
            // Clearing the cache makes the next UserConfiguration read reload from the database.
            this.userConfiguration = null;
        }

        #endregion
    }
}
