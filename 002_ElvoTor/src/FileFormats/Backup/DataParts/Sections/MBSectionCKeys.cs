/*
 * Copies a system's keys into a serializable list and writes that list back, one MBSectionCKey per
 * key. GetData fills the list from CKeysTransceiver. SaveData and SaveDemoData hand each entry the
 * target system id, in list order.
 */
using ElvoTor.FileFormats.Backup.DataParts.Base;
using ElvoTor.DataModel;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Xml.Serialization;

namespace ElvoTor.FileFormats.Backup.DataParts.Sections
{
    [XmlRoot("CKeys")]
    public class MBSectionCKeys : MBDataPart
    {
        /// <summary>
        /// With XmlElement, each key is written as a repeated &lt;CKey&gt; element directly under
        /// &lt;CKeys&gt;, with no wrapper element.
        /// </summary>
        [XmlElement("CKey")]
        public List<MBSectionCKey> CKeys { get; set; }
        public MBSectionCKeys()
        {
            CKeys = new List<MBSectionCKey>();
        }
        public void GetData(MBContext context, int idSystem)
        {
            // This local shadows the property, so this.CKeys is the target. Entries are appended,
            // not replaced, so a second call duplicates the keys.
            ObservableCollection<CKey> CKeys = CKeysTransceiver.GetCKeysBySystem(idSystem);
            for (int i = 0, cnt = CKeys.Count; i < cnt; i++)
            {
                var ckey = CKeys[i];
                var mbckey = new MBSectionCKey();
                mbckey.GetData(context, ckey);
                this.CKeys.Add(mbckey);
            }
        }

        public void SaveData(MBContext context, int idSystem)
        {
            for (int i = 0, cnt = this.CKeys.Count; i < cnt; i++)
           {
                this.CKeys[i].SaveData(context, idSystem);
            }
        }

        public void SaveDemoData(MBContext context, int idSystem)
        {
            // The flag is set before any key is saved, even when the list is empty.
            CKeysService.DataLoaded = true;
            for (int i = 0, cnt = this.CKeys.Count; i < cnt; i++)
            {
                this.CKeys[i].SaveDemoData(context, idSystem);
            }
        }
    }
}
