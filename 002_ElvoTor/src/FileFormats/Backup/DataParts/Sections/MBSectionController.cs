using ElvoTor.DataModel;
using ElvoTor.FileFormats.Backup.DataParts.Base;

namespace ElvoTor.FileFormats.Backup.DataParts.Sections
{
    /// <summary>
    /// The controller of a system, seeded only with demo data.
    /// </summary>
    public class MBSectionController : MBDataPart
    {
        public MBSectionController()
        {
            Name = "";
            Marking = "";
            IPAddress = "";
            Port = "";
        }

        public int ID { get; set; }
        public string Name { get; set; }
        public string Marking { get; set; }
        public string IPAddress { get; set; }
        public string Port { get; set; }
        public bool UseCustomIP { get; set; }

        /// <summary>
        /// Creates the demo controller when the backup holds one (an ID other than 0).
        /// </summary>
        public void SaveDemoData(MBContext context, int idSystem)
        {
            if (ID == 0)
                return;
            ControllersService.DataLoaded = true;
            ControllersService.CreateController(new Controller()
            {
                IDSystem = idSystem,
                ID = ID,
                Name = Name,
                Marking = Marking,
                IPAddress = IPAddress,
                Port = Port,
                UseCustomIP = UseCustomIP
            });
        }
    }
}
