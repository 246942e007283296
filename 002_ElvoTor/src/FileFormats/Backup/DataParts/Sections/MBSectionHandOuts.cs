/*
 * Holds the hand-outs of one system as a list of HandOut XML elements. GetData reads them from the
 * hand-outs transceiver. SaveData replays each stored entry into a target system, and SaveDemoData
 * does the same through the hand-outs service instead.
 */
using System.Xml.Serialization;
using System.Collections.Generic;
using ElvoTor.FileFormats.Backup.DataParts.Base;

namespace ElvoTor.FileFormats.Backup.DataParts.Sections
{
    [XmlRoot("HandOuts")]
    public class MBSectionHandOuts : MBDataPart
    {   
        
        
        
        public MBSectionHandOuts()
        {
            this.HandOuts = new List<MBSectionHandOut>();
        }


        
        [XmlElement("HandOut")]
        public List<MBSectionHandOut> HandOuts { get; set; }


        
        /// <summary>
        /// Appends to HandOuts without clearing it, so a second call duplicates every entry.
        /// </summary>
        public void GetData(MBContext context, int idSystem)
        {
            var handOuts = HandOutsTransceiver.GetHandOutsBySystem(idSystem);
            var count = handOuts.Count;
            for (var i = 0; i < count; i++)
            {
                var handOut = handOuts[i];
                var section = new MBSectionHandOut();
                section.GetData(context, handOut);
                this.HandOuts.Add(section);
            }
        }


        
        public void SaveData(MBContext context, int idSystem)
        {
            var count = this.HandOuts.Count;
            for (var i = 0; i < count; i++)
            {
                this.HandOuts[i].SaveData(context, idSystem);
            }
        }


        
        public void SaveDemoData(MBContext context, int idSystem)
        {
            // Set before the loop, so the flag is raised even when the list is empty.
            HandOutsService.DataLoaded = true;
            var count = this.HandOuts.Count;
            for (var i = 0; i < count; i++)
            {
                this.HandOuts[i].SaveDemoData(context, idSystem);
            }
        }
    }
}
