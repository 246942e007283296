using ElvoTor.DataModel;

namespace ElvoTor.Services.Interfaces
{
    /// <summary>
    /// The settings of the authenticated user, such as list columns and lockchart options.
    /// </summary>
    public interface IUserConfigurationService
    {
        /// <summary>
        /// The configuration of the user last read or updated.
        /// </summary>
        UserConfiguration UserConfiguration { get; }
        UserConfiguration GetUserConfiguration(int idSystem, int idUser);
        void UpdateUserConfiguration(int idSystem, int idUser, UserConfiguration userConfiguration);
        void DeleteUserConfiguration(int idSystem, int idUser);
    }
}
