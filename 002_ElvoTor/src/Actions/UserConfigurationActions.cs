using ElvoTor.Actions.Base;
using ElvoTor.Actions.Interfaces;
using ElvoTor.DataModel;
using ElvoTor.Services.Interfaces;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.Actions
{
    /// <summary>
    /// Clase que actua como intermediario entre la capa de presentacion y la capa de servicios
    /// </summary>
    public class UserConfigurationActions : ActionsBase, IUserConfigurationActions
    {

        #region Attributes
        /// <summary>
        /// Stays null until the UserConfigurationService property first resolves it.
        /// </summary>
        private IUserConfigurationService _userConfigurationService;


        #endregion

        #region Constructors
        /// <summary>
        /// Constructor por defecto
        /// </summary>
        public UserConfigurationActions() { }
        #endregion

        #region Properties
        /// <summary>
        /// Resolved from the service locator on first access rather than in the constructor, so the
        /// parameterless constructor needs no registered service; every later call reuses the same
        /// instance.
        /// </summary>
        private IUserConfigurationService UserConfigurationService
        {
            get
            {
                if (this._userConfigurationService == null)
                {
                    this._userConfigurationService = ServiceLocator.Current.GetService<IUserConfigurationService>();
                }
                return this._userConfigurationService;
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Obtiene la configuracion de Usuario
        /// </summary>
        /// <param name="idSystem"> id del sistema</param>
        /// <param name="idUser">id de Usuario</param>
        /// <returns>configuracion de usuario a obtener </returns>
        public UserConfiguration GetUserConfiguration(int idSystem, int idUser)
        {
            // The log entry is written before the service call, so it is recorded even when the
            // service throws.
            LogManager.LogTechnical("Accion GetUserConfiguration: idSystem:" + idSystem.ToString() + " - idUser:" + idUser.ToString());
            // The result is passed through unchanged, including null if the service returns no
            // configuration for this pair.
            return this.UserConfigurationService.GetUserConfiguration(idSystem, idUser);
        }

        /// <summary>
        /// Actualiza la configuracion de Usuario
        /// </summary>
        /// <param name="idSystem">id Sistema</param>
        /// <param name="idUser">id de usuario</param>
        /// <param name="userConfiguration">configuracion de usuario a actualiar</param>
        public void UpdateUserConfiguration(int idSystem, int idUser,UserConfiguration userConfiguration)
        {
            // Only the user id is written here; the system id and the configuration contents are
            // not logged.
            LogManager.LogTechnical("Accion UpdateUserConfiguration: idUser:" + idUser.ToString());
            this.UserConfigurationService.UpdateUserConfiguration( idSystem, idUser, userConfiguration);
        }

        /// <summary>
        /// Elimina la configuracion para un usuario
        /// </summary>
        /// <param name="idSystem">id Sistema</param>
        /// <param name="idUser">id de Usuario</param>
        public void DeleteUserConfiguration(int idSystem, int idUser)
        {
            // Both ids are logged so a deletion can be traced to a specific system and user.
            LogManager.LogTechnical("Accion DeleteUserConfiguration: idSystem:" + idSystem.ToString()+ " - idUser:" + idUser.ToString());
            this.UserConfigurationService.DeleteUserConfiguration(idSystem, idUser);
        }

        #endregion
    }
}
