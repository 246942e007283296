using ElvoTor.DataModel;
using ElvoTor.FileFormats.Backup.DataParts.Sections;
using System.Collections.ObjectModel;
using System.Xml.Serialization;

namespace ElvoTor.FileFormats.Backup.DataParts
{
    /// <summary>
    /// Content of a backup file: the general data (full backups only), the systems and the
    /// photos of their persons, which the persons section leaves out.
    /// </summary>
    [XmlRoot("ManagerBackup")]
    public class MBData
    {
        public MBData()
        {
            Configuration = new MBSectionConfiguration();
            Counters = new MBSectionCounters();
            GeneralColumns = new MBSectionGeneralColumns();
            HandOutInTextTemplates = new MBSectionHandOutInTextTemplates();
            Systems = new MBSectionSystems();
            PersonPhotos = new ObservableCollection<PersonPhoto>();
        }

        public MBSectionConfiguration Configuration { get; set; }
        public MBSectionCounters Counters { get; set; }
        public MBSectionGeneralColumns GeneralColumns { get; set; }
        public MBSectionHandOutInTextTemplates HandOutInTextTemplates { get; set; }
        public MBSectionSystems Systems { get; set; }

        [XmlArrayItem("PersonPhoto")]
        public ObservableCollection<PersonPhoto> PersonPhotos { get; set; }
    }
}
