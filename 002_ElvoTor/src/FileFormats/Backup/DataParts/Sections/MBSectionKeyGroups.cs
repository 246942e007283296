/*
 * Wraps all key groups of one system in a KeyGroups XML element with one KeyGroup child each.
 * GetData reads them from the key-groups transceiver. SaveData replays each entry, and
 * SaveDemoData does the same through the key-groups service.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using ElvoTor.FileFormats.Backup.DataParts.Base;

namespace ElvoTor.FileFormats.Backup.DataParts.Sections
{
    [XmlRoot("KeyGroups")]
    public class MBSectionKeyGroups : MBDataPart
    {        
        
        
        public MBSectionKeyGroups()
        {
            this.KeyGroups = new List<MBSectionKeyGroup>();
        }


        
        [XmlElement("KeyGroup")]
        public List<MBSectionKeyGroup> KeyGroups { get; set; }


        
        /// <summary>
        /// Appends to KeyGroups without clearing it, so calling twice duplicates every group.
        /// </summary>
        public void GetData(MBContext context, int idSystem)
        {
            var keyGroups = KeyGroupsTransceiver.GetKeyGroupsBySystem(idSystem);
            var count = keyGroups.Count;
            for (var i = 0; i < count; i++)
            {
                var keyGroup = keyGroups[i];
                var section = new MBSectionKeyGroup();
                section.GetData(context, keyGroup);
                this.KeyGroups.Add(section);
            }
        }


        
        public void SaveData(MBContext context, int idSystem)
        {
            var count = this.KeyGroups.Count;

            for (var i = 0; i < count; i++)
            {
                this.KeyGroups[i].SaveData(context, idSystem);
            }
        }

        
        public void SaveDemoData(MBContext context, int idSystem)
        {
            // Set before any group is added, so it holds true even for an empty list.
            KeyGroupsService.DataLoaded = true;
            var count = this.KeyGroups.Count;
            for (var i = 0; i < count; i++)
            {
                this.KeyGroups[i].SaveDemoData(context, idSystem);
            }
        }
    }
}
