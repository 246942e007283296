/*
 * Holds one system's access entries as a list serialized under an Accesses root, fills it from the
 * accesses stored for that system, and writes every entry back through the entry's own save
 * method, either normally or in demo mode.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

using ElvoTor.DataModel;
using ElvoTor.FileFormats.Backup.DataParts.Sections;
using ElvoTor.FileFormats.Backup.DataParts.Base;

namespace ElvoTor.FileFormats.Backup.DataParts.Sections
{
    [XmlRoot("Accesses")]
    public class MBSectionAccesses : MBDataPart
    {
        public MBSectionAccesses()
        {
            // Starting with an empty list lets GetData and the XML reader add to it right away,
            // and an empty section writes no KeyAccesses elements.
            Accesses = new List<MBSectionKeyAccesses>();
        }

        /// <summary>
        /// With no wrapper element, each entry appears as a KeyAccesses element directly under the
        /// root.
        /// </summary>
        [XmlElement("KeyAccesses")]
        public List<MBSectionKeyAccesses> Accesses { get; set; }

        public void GetData(MBContext context, int idSystem)
        {
            var tempAccesses = AccessesTransceiver.GetAccessesBySystem(idSystem);

            var countAccesses = tempAccesses.Count;
            // Entries are appended in the order returned, without clearing the list first, so a
            // second call adds them again.
            for (int i = 0; i < countAccesses; ++i)
            {
                Accesses tempAccess = tempAccesses[i];
                MBSectionKeyAccesses mbAccess = new MBSectionKeyAccesses();
                mbAccess.GetData(context, tempAccess);

                Accesses.Add(mbAccess);
            }
        }

        public void SaveData(MBContext context, int idSystem)
        {
            var countAccesses = Accesses.Count;
            for (int i = 0; i < countAccesses; ++i)
            {
                Accesses[i].SaveData(context, idSystem);
            }
        }

        public void SaveDemoData(MBContext context, int idSystem)
        {
            // The flag is set before any entry is saved, even when the list is empty.
            AccessesService.DataLoaded = true;

            int countAccesses = Accesses.Count;
            for (int i = 0; i < countAccesses; ++i)
            {
                Accesses[i].SaveDemoData(context, idSystem);
            }
        }
    }
}
