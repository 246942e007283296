namespace ElvoTor.Actions.Interfaces
{
    /// <summary>
    /// Definition of the User configuration actions.
    /// </summary>
    public interface IUserConfigurationActions
    {
        /// <summary>
        /// Elimina la configuracion para un usuario
        /// </summary>
        /// <param name="idSystem">id Sistema</param>
        /// <param name="idUser">id de Usuario</param>
        void DeleteUserConfiguration(int idSystem, int idUser);
    }
}
