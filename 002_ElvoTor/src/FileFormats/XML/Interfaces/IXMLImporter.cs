using ElvoTor.CLIQApi.Parts.DataModel.Commands;
using ElvoTor.CLIQApi.Types;
using ElvoTor.FileFormats.XML.DataModel;

namespace ElvoTor.FileFormats.XML.Interfaces
{
    /// <summary>
    /// Reads an XML locking system file and saves it as a new system or as an extension of one.
    /// </summary>
    public interface IXMLImporter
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
        /// Reads the file; null when it is not an XML locking system file.
        /// </summary>
        XMLImportContext ParseFile(string fileName, XMLImportMode importMode);

        /// <summary>
        /// Saves the file read as a new system.
        /// </summary>
        bool SaveSystem(XMLImportContext importContext);

        /// <summary>
        /// Saves the file read into the system it belongs to.
        /// </summary>
        bool UpdateSystem(XMLImportContext importContext);
    }
}
