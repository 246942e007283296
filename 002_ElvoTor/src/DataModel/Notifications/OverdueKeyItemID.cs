using ElvoTor.Types.Notifications;
using System;

namespace ElvoTor.DataModel.Notifications
{
    /// <summary>
    /// Identity of an overdue key notification: the kind of key and its ID, as keys of different
    /// kinds can share an ID.
    /// </summary>
    public class OverdueKeyItemID : IComparable
    {
        public OverdueKeyItemID(NotificationKeyType keyType, int idKey)
        {
            KeyType = keyType;
            IDKey = idKey;
        }

        public NotificationKeyType KeyType { get; }

        public int IDKey { get; }

        /// <summary>
        /// Orders by key type, then by key ID.
        /// </summary>
        public int CompareTo(object obj)
        {
            OverdueKeyItemID other = obj as OverdueKeyItemID;
            if (other == null)
                return 1;
            int result = KeyType.CompareTo(other.KeyType);
            return result != 0 ? result : IDKey.CompareTo(other.IDKey);
        }

        public override bool Equals(object obj)
        {
            return CompareTo(obj) == 0;
        }

        public override int GetHashCode()
        {
            return ((int)KeyType * 397) ^ IDKey;
        }
    }
}
