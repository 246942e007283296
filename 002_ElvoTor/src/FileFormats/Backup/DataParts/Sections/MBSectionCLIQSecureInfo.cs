/*
 * Holds a system's CLIQ secure information string for a backup. GetData reads it through
 * CLIQSecInfoTransceiver and records the system id, and SaveData creates it again for the system
 * given at restore rather than for the stored IDSystem.
 */
using ElvoTor.FileFormats.Backup.DataParts.Base;
using ElvoTor.Transceivers;

namespace ElvoTor.FileFormats.Backup.DataParts.Sections
{
    public class MBSectionCLIQSecureInfo : MBDataPart
    {
        public MBSectionCLIQSecureInfo()
        {
            IDSystem = 0;
            CLIQSecureInformation = "";
        }

        public int IDSystem { get; set; }
        public string CLIQSecureInformation { get; set; }

        public void GetData(MBContext context, int idSystem)
        {
            string cliqSecureInfo = CLIQSecInfoTransceiver.GetCLIQSecInfoBySystem(idSystem);

            IDSystem = idSystem;
            CLIQSecureInformation = cliqSecureInfo;
        }

        public void SaveData(MBContext context, int idSystem)
        {
            CLIQSecInfoTransceiver.CreateCLIQSecInfo(idSystem, CLIQSecureInformation);
        }
    }
}
