namespace ElvoTor.Actions.Interfaces
{
    /// <summary>
    /// Definition of the Systems actions.
    /// </summary>
    public interface ISystemsActions
    {
        /// <summary>
        /// Muestra el listado de sistemas
        /// </summary>
        void ShowSystemList();

        /// <summary>
        /// Elimina el sistema de la aplicación
        /// </summary>
        /// <param name="idSystem">Identificador de base de datos del sistema</param>
        void DeleteSystemFromDatabase(int idSystem);

        /// <summary>
        /// Acción de cambio de sistema.
        /// </summary>
        void ChangeSystem();
    }
}
