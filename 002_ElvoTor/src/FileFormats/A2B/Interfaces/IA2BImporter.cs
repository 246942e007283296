using System.Collections.ObjectModel;
using ElvoTor.CLIQApi.Parts.DataModel.Commands;
using ElvoTor.FileFormats.SGUFIEngine.DataModel;
using ElvoTor.UIModel.Migration;

namespace ElvoTor.FileFormats.A2B.Interfaces
{
    /// <summary>
    /// Reads an A2B migration file and saves one of its systems.
    /// </summary>
    public interface IA2BImporter
    {
        /// <summary>
        /// The C-Key inserted to authorize the migration.
        /// </summary>
        CLIQAPIElementIdentity InsertedCKey { get; set; }

        /// <summary>
        /// System number of the file's system to migrate.
        /// </summary>
        string MKSToMigrate { get; set; }

        /// <summary>
        /// The systems the file holds; empty when the file can't be read.
        /// </summary>
        ObservableCollection<MigrationSystemListItem> GetListOfSystemsInMigratonFile(string fileName);

        /// <summary>
        /// Reads the file for the system to migrate; null when it is not an SGUFI file or does not hold that system.
        /// </summary>
        SGUFIImportContext ParseFile(string fileName);

        /// <summary>
        /// Saves the system read, as a new system or into the system of that number.
        /// </summary>
        bool SaveSystem(SGUFIImportContext importContext, bool existingSystem);
    }
}
