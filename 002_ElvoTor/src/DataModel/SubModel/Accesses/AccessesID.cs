/*
 * Composite key made of a key type and a key ID, ordered first by KeyType and then by IDKey.
 */
using System;

using ElvoTor.Types.Accesses;

namespace ElvoTor.DataModel.SubModel.Accesses
{
    public class AccessesID : IComparable
    {
        private AccessesKeyType _KeyType;
        private int _IDKey;

        public AccessesID(AccessesKeyType keyType, int idKey)
        {
            KeyType = keyType;
            IDKey = idKey;
        }

        public AccessesKeyType KeyType { get => _KeyType; set => _KeyType = value; }
        public int IDKey { get => _IDKey; set => _IDKey = value; }

        public int CompareTo(object obj)
        {
            if (obj == null) return 1;

            // An argument of any type other than AccessesID throws InvalidCastException here.
            AccessesID keyObj = (AccessesID)obj;

            // Example: (same type, 5) against (same type, 9) gives -1. When the types differ, the
            // IDs are ignored and the smaller KeyType sorts first.
            if (KeyType == keyObj.KeyType && IDKey == keyObj.IDKey) return 0;
            else if (KeyType == keyObj.KeyType && IDKey < keyObj.IDKey) return -1;
            else if (KeyType == keyObj.KeyType) return 1;
            else if (KeyType < keyObj.KeyType) return -1;
            return 1;
        }
    }
}
