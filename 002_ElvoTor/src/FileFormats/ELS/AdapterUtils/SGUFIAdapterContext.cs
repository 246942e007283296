using ElvoTor.CLIQApi.Types;
using ElvoTor.DataModel;
using ElvoTor.FileFormats.DataModel;
using ElvoTor.FileFormats.SGUFIEngine.DataModel;

namespace ElvoTor.FileFormats.ELS.AdapterUtils
{
    /// <summary>
    /// What the SGUFI adapters share while one file is saved.
    /// </summary>
    public class SGUFIAdapterContext
    {
        public SGUFIAdapterContext(SGUFIImportContext importContext, int idSystem, CLIQAPIAACompany aaCompany, CKey masterCKey)
        {
            ImportedData = importContext.Data;
            Issues = importContext.Issues;
            IDSystem = idSystem;
            AACompany = aaCompany;
            MasterCKey = masterCKey;
        }

        /// <summary>
        /// Sections of the file.
        /// </summary>
        public SGUFIImportedData ImportedData { get; private set; }

        /// <summary>
        /// Elements imported and skipped.
        /// </summary>
        public FileFormatsImportIssues Issues { get; private set; }

        /// <summary>
        /// System the file is saved into.
        /// </summary>
        public int IDSystem { get; private set; }

        /// <summary>
        /// System number the file is saved into.
        /// </summary>
        public string MKS
        {
            get { return ImportedData.System.SystemNr; }
        }

        /// <summary>
        /// Company of the system's C-Keys.
        /// </summary>
        public CLIQAPIAACompany AACompany { get; private set; }

        /// <summary>
        /// The system's C-Key that authorized the import.
        /// </summary>
        public CKey MasterCKey { get; private set; }

        public int ImportedPersons { get; set; }

        public int ImportedCylinders { get; set; }

        public int ImportedRemotePDs { get; set; }

        public int ImportedHandOuts { get; set; }

        public int ImportedScheduleTemplates { get; set; }

        public int CreatedJobs { get; set; }
    }
}
