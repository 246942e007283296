/*
 * Holds one key's access entry for the UI as plain mutable properties: the key's id, name, mark,
 * holder name, status, list item type and cylinder side, all read and written directly with no
 * checks.
 */
using ElvoTor.Types;
using ElvoTor.DataModel.Lists.KeyList;
using ElvoTor.Types.Keys;
using ElvoTor.Types.Cylinders;

namespace ElvoTor.UIModel.KeyPersonAccesses
{
    public class KeyPersonAccessItem
    {
        private int idKey;

        private string keyName;

        private string keyMark;

        private string keyHolderName;

        private KeyStatus status;

        private KeyListItemType itemType;

        private CylinderSide side;

        /// <summary>
        /// A new item starts blank, with empty strings rather than null, an id of 0, and each enum
        /// set to its None member until a caller fills it in.
        /// </summary>
        public KeyPersonAccessItem ()
        {
            this.KeyName = "";
            this.KeyMark = "";
            this.KeyHolderName = "";

            this.IDKey = 0;

            this.Status = KeyStatus.None;
            this.ItemType = KeyListItemType.None;
            this.Side = CylinderSide.None;
        }

        public int IDKey { get => idKey; set => idKey = value; }

        public string KeyName { get => keyName; set => keyName = value; }

        public string KeyMark { get => keyMark; set => keyMark = value; }

        public string KeyHolderName { get => keyHolderName; set => keyHolderName = value; }

        public KeyStatus Status { get => status; set => status = value; }

        public KeyListItemType ItemType { get => itemType; set => itemType = value; }

        public CylinderSide Side { get => side; set => side = value; }
    }
}
