namespace ElvoTor.Actions.Interfaces
{
    using ElvoTor.FileFormats.SGUFIEngine.Types;
    using ElvoTor.Types.MigrateImportRestore;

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
        /// Muestra la tarjeta del sistema actual
        /// </summary>
        void ShowCard();

        /// <summary>
        /// Importa un sistema a partir de un archivo ELS
        /// </summary>
        /// <param name="importModeAllowed">Modo de importación permitido (Nuevo o los tres)</param>
        /// <returns>Resultado de la operación</returns>
        MigrateImportRestoreResult ImportSystem(SGUFIImportMode importModeAllowed);

        /// <summary>
        /// Importa una extensión para un sistema a partir de un archivo ELS
        /// </summary>
        /// <returns>Si la operación tuvo éxito</returns>
        bool ImportSystemExtension();

        /// <summary>
        /// Exporta el Backup de un sistema a partir de un archivo A2B
        /// </summary>
        /// <param name="mode">Modo en el que importa el backup</param>
        /// <returns>Si tuvo éxito</returns>
        bool MigrateBackupFile(MigrateBackupMode mode);

        /// <summary>
        /// Elimina un sistema de la aplicación y de CLIQ Web, tras comprobar el rol del usuario,
        /// los trabajos pendientes, la palabra de confirmación y la llave del sistema
        /// </summary>
        /// <param name="idSystem">Identificador de base de datos del sistema</param>
        void DeleteSystem(int idSystem);

        /// <summary>
        /// Elimina el sistema de la aplicación
        /// </summary>
        /// <param name="idSystem">Identificador de base de datos del sistema</param>
        void DeleteSystemFromDatabase(int idSystem);

        /// <summary>
        /// Acción de cambio de sistema.
        /// </summary>
        void ChangeSystem();

        /// <summary>
        /// Acción de exportación de sistema. Obtiene el fichero de origen y destino de la exportación.
        /// </summary>
        /// <returns>Estado de la operación</returns>
        bool ExportSystem();
    }
}
