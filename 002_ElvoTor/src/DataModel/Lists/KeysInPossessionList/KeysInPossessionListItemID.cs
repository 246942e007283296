using System;

namespace ElvoTor.DataModel.Lists.KeysInPossessionList
{
    /// <summary>
    /// Represents a composed ID for a KeysInPossessionListItem
    /// </summary>
    public class KeysInPossessionListItemID : IComparable
    {
        /// <summary>
        /// Identity of a list row is the pair of item type and key ID, so keys of different kinds
        /// never compare equal.
        /// </summary>
        public KeysInPossessionListItemID(KeysInPossessionListItemType itemType, int id)
        {
            ItemType = itemType;
            ID = id;
        }

        /// <summary>
        /// Returns or sets the item type
        /// </summary>
        public KeysInPossessionListItemType ItemType { get; set; }
        /// <summary>
        /// Returns or sets the id
        /// </summary>
        public int ID { get; set; }

        /// <summary>
        /// Compares this instance with a given object
        /// </summary>
        /// <param name="obj">Instance to compare</param>
        /// <returns>Returns 0 when both instances are equal (ItemType and ID equals)
        ///          Returns -1 when the current instance is smaller than the given instance
        ///          Returns 1 when the current instance is bigger than the given instance
        /// </returns>
        public int CompareTo(object obj)
        {
            // Null sorts before every instance.
            if (obj == null)
                return 1;

            // A direct cast, so comparing with any other type throws InvalidCastException.
            KeysInPossessionListItemID otherItem = (KeysInPossessionListItemID)obj;
            if (ItemType == otherItem.ItemType && ID == otherItem.ID)
                return 0;//equal
            else if (ItemType == otherItem.ItemType)
            {
                // Within one type, items order by ID; for example, (ElectronicKey, 3) sorts before
                // (ElectronicKey, 7).
                if (ID < otherItem.ID)
                    return -1;
                return 1;
            }
            else if (ItemType < otherItem.ItemType)
                return -1;
            else
                return 1;
        }
    }
}
