/*
 * Declares storage of one UserConfiguration per system and user pair, with a delete per user or
 * per system.
 */
using ElvoTor.DataModel;

namespace ElvoTor.Transceivers.Interfaces
{
    /// <summary>
    /// View settings saved for each user.
    /// </summary>
    public interface IUserConfigurationTransceiver
    {
        void CreateUserConfiguration(int idSystem, int idUser, UserConfiguration userConfiguration);
        UserConfiguration GetUserConfiguration(int idSystem, int idUser);
        void UpdateUserConfiguration(int idSystem, int idUser, UserConfiguration userConfiguration);
        void DeleteUserConfiguration(int idSystem, int idUser);
        void DeleteUserConfigurationBySystem(int idSystem);
    }
}
