using ElvoTor.CLIQApi.Parts.DataModel.Commands;
using ElvoTor.CLIQApi.Types;
using ElvoTor.FileFormats.SGUFIEngine.DataModel;
using ElvoTor.FileFormats.SGUFIEngine.Types;

namespace ElvoTor.FileFormats.ELS.Interfaces
{
    /// <summary>
    /// Reads an ELS file (or an ELN/ELX extension) and saves it as a new system or into its system.
    /// </summary>
    public interface IELSImporter
    {
        /// <summary>
        /// The C-Key inserted to authorize the import.
        /// </summary>
        CLIQAPIElementIdentity InsertedCKey { get; set; }

        /// <summary>
        /// Port of the programming device that holds the C-Key.
        /// </summary>
        CLIQAPIPDPort CKeyPDPort { get; set; }

        /// <summary>
        /// System number of the file; null when the file can't be read.
        /// </summary>
        string ParseSystemNumberFromFile(string fileName);

        /// <summary>
        /// Reads the file; null when it is not an SGUFI file.
        /// </summary>
        SGUFIImportContext ParseFile(string fileName, SGUFIImportMode importMode);

        /// <summary>
        /// Saves the file read as a new system.
        /// </summary>
        bool SaveSystem(SGUFIImportContext importContext);

        /// <summary>
        /// Saves the file read into the system it belongs to.
        /// </summary>
        bool UpdateSystem(SGUFIImportContext importContext);
    }
}
