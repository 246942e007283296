using System;

namespace ElvoTor.DataModel.Lists.CylinderList
{
    /// <summary>
    /// Represents a composed ID for a CylinderListItem: the item type and the ID of the element.
    /// </summary>
    public class CylinderListItemID : IComparable
    {
        public CylinderListItemID(CylinderListItemType itemType, int id)
        {
            ItemType = itemType;
            ID = id;
        }

        /// <summary>
        /// Returns or sets the item type
        /// </summary>
        public CylinderListItemType ItemType { get; set; }
        /// <summary>
        /// Returns or sets the id
        /// </summary>
        public int ID { get; set; }

        /// <summary>
        /// Orders by item type, then by ID; 0 when both are equal.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (obj == null)
                return 1;

            CylinderListItemID otherItem = (CylinderListItemID)obj;
            if (ItemType != otherItem.ItemType)
                return ItemType < otherItem.ItemType ? -1 : 1;
            return ID.CompareTo(otherItem.ID);
        }
    }
}
