using ElvoTor.CLIQApi.Types;
using ElvoTor.FileFormats.DataModel;
using ElvoTor.FileFormats.XML.DataModel;

namespace ElvoTor.FileFormats.XML.AdapterUtils
{
    /// <summary>
    /// What the XML adapters share while one file is saved.
    /// </summary>
    public class XMLAdapterContext
    {
        public XMLAdapterContext(XMLImportContext importContext, int idSystem, CLIQAPIAACompany aaCompany)
        {
            Data = importContext.Data;
            Issues = importContext.Issues;
            IDSystem = idSystem;
            AACompany = aaCompany;
            DataLookups = new XMLDataLookups();
        }

        /// <summary>
        /// Content of the file.
        /// </summary>
        public XMLLockingSystem Data { get; private set; }

        /// <summary>
        /// Elements imported and skipped.
        /// </summary>
        public FileFormatsImportIssues Issues { get; private set; }

        /// <summary>
        /// System the file is saved into.
        /// </summary>
        public int IDSystem { get; private set; }

        /// <summary>
        /// Company of the system's C-Keys.
        /// </summary>
        public CLIQAPIAACompany AACompany { get; private set; }

        /// <summary>
        /// What has been imported so far.
        /// </summary>
        public XMLDataLookups DataLookups { get; private set; }

        public int MaxIDKeyLineUsed { get; set; }

        public int MaxIDMechanicalKeyUsed { get; set; }

        public int MaxIDCylinderUsed { get; set; }

        public int MaxIDElectronicKeyUsed { get; set; }

        public int MaxIDCKeyUsed { get; set; }

        public int MaxIDRemotePDUsed { get; set; }
    }
}
