/*
 * Backs up and restores the items of one cylinder firmware upgrade session. GetData loads the
 * items by the session's system and ID and lets each item record copy itself. SaveData moves every
 * record onto the given session before that record saves itself.
 */
using ElvoTor.DataModel.CylinderFirmwareUpgrade;
using ElvoTor.FileFormats.Backup.DataParts.Base;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace ElvoTor.FileFormats.Backup.DataParts.Sections
{
    /// <summary>
    /// Items of one cylinder firmware upgrade session, one "Item" element each.
    /// </summary>
    public class MBSectionCylinderFirmwareUpgradeSessionItems : MBDataPart
    {
        public MBSectionCylinderFirmwareUpgradeSessionItems()
        {
            Items = new List<MBSectionCylinderFirmwareUpgradeSessionItem>();
        }

        [XmlElement("Item")]
        public List<MBSectionCylinderFirmwareUpgradeSessionItem> Items { get; set; }

        public void GetData(MBContext context, CylinderFirmwareUpgradeSession session)
        {
            var items = CylinderFirmwareUpgradeSessionItemsTransceiver.GetCylinderFirmwareUpgradeSessionItemsBySession(session.IDSystem, session.ID);
            // Appends one record per item in the order the transceiver returns them; the list is
            // never cleared first.
            for (int i = 0; i < items.Count; i++)
            {
                var mbItem = new MBSectionCylinderFirmwareUpgradeSessionItem();
                mbItem.GetData(context, items[i]);
                Items.Add(mbItem);
            }
        }

        /// <summary>
        /// The items are restored under the system and ID of the given session.
        /// </summary>
        public void SaveData(MBContext context, CylinderFirmwareUpgradeSession session)
        {
            for (int i = 0; i < Items.Count; i++)
            {
                // Both IDs must be set before the item's SaveData runs, so restored items point at
                // the given session and not at the one they were read from.
                Items[i].IDSystem = session.IDSystem;
                Items[i].IDSession = session.ID;
                Items[i].SaveData(context);
            }
        }
    }
}
