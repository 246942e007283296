/*
 * Declares access to one Configuration record that takes no system ID, with narrow updates for
 * single parts besides the full update.
 */
using ElvoTor.CLIQ.CLIQObjects;
using ElvoTor.DataModel;

namespace ElvoTor.Transceivers.Interfaces
{
    /// <summary>
    /// The single configuration row of the database.
    /// </summary>
    public interface IConfigurationTransceiver
    {
        Configuration GetConfiguration();
        void CreateConfiguration(Configuration configuration);
        void UpdateConfiguration(Configuration configuration);
        /// <summary>
        /// Takes the whole Configuration object, but its name limits the update to the custom lock
        /// ID.
        /// </summary>
        void UpdateConfigurationCustomLockID(Configuration configuration);
        AACode GetConfigurationAACode();
        void UpdateConfigurationAACode(AACode aaCode);
        void DeleteConfiguration();
        void ResetIndexers();
    }
}
