using ElvoTor.Managers.Database.DataModel;
using ElvoTor.Managers.Parameters.DataModel;

namespace ElvoTor.Managers.Database.Parameters
{
    /// <summary>
    /// Definition of Manager's parameter carrying defined database connection settings.
    /// </summary>
    public class DatabaseManagerDBConnectionsSettingsDefinedParameter : ParameterBase
    {
        /// <summary>
        /// Set once in the constructor and exposed read-only, so the settings a parameter carries
        /// cannot be swapped after it is raised.
        /// </summary>
        DatabaseConnectionInformation _dbConnectionInfo;
        public DatabaseManagerDBConnectionsSettingsDefinedParameter(DatabaseConnectionInformation dbConnectionInfo) : base()
        {
            // The reference is stored as given; a null argument is not rejected here.
            _dbConnectionInfo = dbConnectionInfo;
        }
        /// <summary>
        /// Returns database connection information
        /// </summary>
        public DatabaseConnectionInformation DBConnectionInformation { get { return _dbConnectionInfo; } }
    }
}
