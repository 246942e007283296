/*
 * Collects the remote programming devices of one system for the backup and creates them again on
 * restore. The normal path goes through RemotePDsTransceiver, the demo path through
 * RemotePDsService. MBSectionRemotePD does the conversion of each device.
 */
using ElvoTor.DataModel;
using ElvoTor.FileFormats.Backup.DataParts.Base;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace ElvoTor.FileFormats.Backup.DataParts.Sections
{
    /// <summary>
    /// Remote programming devices of a system, one "RemotePD" element each.
    /// </summary>
    [XmlRoot("RemotePDs")]
    public class MBSectionRemotePDs : MBDataPart
    {
        public MBSectionRemotePDs()
        {
            RemotePDs = new List<MBSectionRemotePD>();
        }

        [XmlElement("RemotePD")]
        public List<MBSectionRemotePD> RemotePDs { get; set; }

        public void GetData(MBContext context, int idSystem)
        {
            // One element is appended per device; calling GetData a second time duplicates them.
            foreach (RemotePD remotePD in RemotePDsTransceiver.GetRemotePDsBySystem(idSystem))
            {
                MBSectionRemotePD mbRemotePD = new MBSectionRemotePD();
                mbRemotePD.GetData(context, remotePD);
                RemotePDs.Add(mbRemotePD);
            }
        }

        public void SaveData(MBContext context, int idSystem)
        {
            for (int i = 0; i < RemotePDs.Count; i++)
            {
                // Devices are created one at a time, in list order, each under the target system.
                RemotePDsTransceiver.CreateRemotePD(RemotePDs[i].CreateRemotePD(idSystem));
            }
        }

        public void SaveDemoData(MBContext context, int idSystem)
        {
            for (int i = 0; i < RemotePDs.Count; i++)
            {
                RemotePDsService.CreateRemotePD(RemotePDs[i].CreateRemotePD(idSystem));
            }
        }
    }
}
