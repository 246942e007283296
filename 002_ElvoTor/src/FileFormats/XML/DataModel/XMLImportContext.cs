using ElvoTor.FileFormats.DataModel;

namespace ElvoTor.FileFormats.XML.DataModel
{
    /// <summary>
    /// An XML file read for import, before it is saved.
    /// </summary>
    public class XMLImportContext
    {
        public XMLImportContext(XMLLockingSystem data, XMLImportMode importMode)
        {
            Data = data;
            ImportMode = importMode;
            Issues = new FileFormatsImportIssues();
        }

        /// <summary>
        /// Content of the file.
        /// </summary>
        public XMLLockingSystem Data { get; private set; }

        /// <summary>
        /// System number the file belongs to.
        /// </summary>
        public string MKS
        {
            get { return Data.MKSInfo.MKSName; }
        }

        /// <summary>
        /// How the file is imported.
        /// </summary>
        public XMLImportMode ImportMode { get; set; }

        /// <summary>
        /// Elements imported and skipped.
        /// </summary>
        public FileFormatsImportIssues Issues { get; private set; }
    }
}
