/*
 * Mirrors the access section for cylinder groups: the list is built from the groups stored for a
 * system, serialized under a CylinderGroups root, and replayed group by group into normal or demo
 * storage. Each group converts itself, so this class only collects entries and passes the context
 * and system id along.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

using ElvoTor.DataModel;
using ElvoTor.FileFormats.Backup.DataParts.Base;

namespace ElvoTor.FileFormats.Backup.DataParts.Sections
{
    [XmlRoot("CylinderGroups")]
    public class MBSectionCylinderGroups : MBDataPart
    {
        public MBSectionCylinderGroups()
        {
            // The list is never null, so a section read back with no CylinderGroup elements still
            // holds zero entries.
            CylinderGroups = new List<MBSectionCylinderGroup>();
        }

        [XmlElement("CylinderGroup")]
        public List<MBSectionCylinderGroup> CylinderGroups { get; set; }

        public void GetData(MBContext context, int idSystem)
        {
            // The list is not cleared here, so calling GetData twice on the same instance repeats
            // every group.
            var tempCylinderGroups = CylinderGroupsTransceiver.GetCylinderGroupsBySystem(idSystem);

            var countCylinderGroups = tempCylinderGroups.Count;
            for (int i = 0; i < countCylinderGroups; ++i)
            {
                CylinderGroup cylinderGroup = tempCylinderGroups[i];
                MBSectionCylinderGroup mbCylinderGroup = new MBSectionCylinderGroup();
                mbCylinderGroup.GetData(context, cylinderGroup);

                CylinderGroups.Add(mbCylinderGroup);
            }
        }

        public void SaveData(MBContext context, int idSystem)
        {
            var countCylinderGroups = CylinderGroups.Count;

            for (int i = 0; i < countCylinderGroups; i++)
            {
                // Groups are saved in list order, which is the order of the CylinderGroup elements
                // in the XML.
                CylinderGroups[i].SaveData(context, idSystem);
            }
        }

        public void SaveDemoData(MBContext context, int idSystem)
        {
            // The demo path marks the group data as loaded before the loop, so this holds even
            // with zero groups.
            CylinderGroupsService.DataLoaded = true;

            var countCylinderGroups = CylinderGroups.Count;

            for (int i = 0; i < countCylinderGroups; i++)
            {
                CylinderGroups[i].SaveDemoData(context, idSystem);
            }
        }
    }
}
