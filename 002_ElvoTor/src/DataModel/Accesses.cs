/*
 * Stores per-index access settings as pairs of AccessType values (side A and side B) in one flat
 * array, together with the 1-based index of the first stored pair. The getters turn an index into
 * an array offset and return None or an empty set for any index outside the stored range. The
 * setters grow the array at either end when an index falls outside it, so the stored range is
 * always one unbroken run of indices. The array and FirstIndex have to change together, because
 * every offset is computed from both.
 */
using ElvoTor.DataModel.SubModel.Accesses;
using ElvoTor.DataModel.Validators;
using ElvoTor.DataModel.Validators.DataModel;
using ElvoTor.Types.Accesses;
using System;

namespace ElvoTor.DataModel
{
    public class Accesses : Base.SystemIndexedEntity<AccessesID>
    {
        /// <summary>
        /// Marks an object that holds no data yet; every getter and setter checks for it before
        /// doing any offset arithmetic.
        /// </summary>
        private const int NONE_INDEX = 999999999;

        /// <summary>
        /// Holds two slots per index, A at the even offset and B at the next odd offset, so its
        /// length is expected to be even.
        /// </summary>
        private AccessType[] _accessesData = new AccessType[] { };
        /// <summary>
        /// The 1-based index stored in slots 0 and 1; the last stored index is FirstIndex +
        /// Length/2 - 1.
        /// </summary>
        private int _firstIndex = NONE_INDEX;

        public Accesses() : base()
        {
            ID = new AccessesID(AccessesKeyType.None, 0);
        }

        /// <summary>
        /// Replacing this array without also setting FirstIndex to match shifts every index-to-slot
        /// mapping.
        /// </summary>
        public AccessType[] AccessesData
        {
            get { return _accessesData; }
            set { _accessesData = value; }
        }

        public int FirstIndex
        {
            get { return _firstIndex; }
            set { _firstIndex = value; }
        }

        /// <summary>
        /// Uses only the given pair, not this object's data; it is empty only when both sides are
        /// None.
        /// </summary>
        public bool IsEmpty(AccessTypes accessTypes)
        {
            if (accessTypes.A != AccessType.None) return false;
            if (accessTypes.B != AccessType.None) return false;
            return true;
        }

        /// <summary>
        /// Looks only at side B, so a pair with both sides None also counts as single.
        /// </summary>
        public bool IsSingle(AccessTypes accessTypes)
        {
            if (accessTypes.B != AccessType.None) return false;
            return true;
        }

        /// <summary>
        /// Return AccessType set at index (1B)
        /// </summary>
        /// <param name="index1B"></param>
        /// <returns></returns>
        public AccessTypes GetAccess(int index1B)
        {
            // For example, with FirstIndex 5 and six slots the stored indices are 5 to 7, and
            // GetAccess(6) returns slots 2 and 3.
            if (FirstIndex == NONE_INDEX) return AccessTypes.GetEmpty();
            if (index1B < FirstIndex) return AccessTypes.GetEmpty(); // Index out of range
            int nLastIndex = FirstIndex + (_accessesData.Length / 2) - 1;
            if (index1B > nLastIndex) return AccessTypes.GetEmpty(); // Index out of range
            return AccessTypes.Get(_accessesData[(index1B - FirstIndex) * 2], _accessesData[((index1B - FirstIndex) * 2) + 1]);
        }

        /// <summary>
        /// Return AccessType A set at index (1B)
        /// </summary>
        /// <param name="index1B"></param>
        /// <returns></returns>
        public AccessType GetAccessA(int index1B)
        {
            if (FirstIndex == NONE_INDEX) return AccessType.None;
            if (index1B < FirstIndex) return AccessType.None; // Index out of range
            int nLastIndex = FirstIndex + (_accessesData.Length / 2) - 1;
            if (index1B > nLastIndex) return AccessType.None; // Index out of range
            return _accessesData[(index1B - FirstIndex) * 2];
        }

        /// <summary>
        /// Return AccessType B set at index (1B)
        /// </summary>
        /// <param name="index1B"></param>
        /// <returns></returns>
        public AccessType GetAccessB(int index1B)
        {
            if (FirstIndex == NONE_INDEX) return AccessType.None;
            if (index1B < FirstIndex) return AccessType.None; // Index out of range
            int nLastIndex = FirstIndex + (_accessesData.Length / 2) - 1;
            if (index1B > nLastIndex) return AccessType.None; // Index out of range
            return _accessesData[((index1B - FirstIndex) * 2) + 1];
        }

        /// <summary>
        /// Return AccessType for specified side with specified index (1B)
        /// </summary>
        /// <param name="index1B"></param>
        /// <param name="side"></param>
        /// <returns></returns>
        public AccessType GetAccess(int index1B, Types.Lockchart.LockchartAccessSide side)
        {
            // Any side value other than B is read from side A.
            if (side == Types.Lockchart.LockchartAccessSide.B) return GetAccessB(index1B);
            else return GetAccessA(index1B);
        }

        /// <summary>
        /// Set AccessTypes at index (1B)
        /// </summary>
        /// <param name="index1B"></param>
        /// <param name="accessTypes"></param>
        public void SetAccess(int index1B, AccessTypes accessTypes)
        {
            // The first write creates a single pair and makes its index the new FirstIndex.
            if (FirstIndex == NONE_INDEX)
            {
                _accessesData = new AccessType[2];
                _firstIndex = index1B;
                _accessesData[0] = accessTypes.A;
                _accessesData[1] = accessTypes.B;
            }
            else if (index1B >= _firstIndex && index1B <= _firstIndex + (_accessesData.Length / 2) - 1)
            {
                _accessesData[(index1B - _firstIndex) * 2] = accessTypes.A;
                _accessesData[((index1B - _firstIndex) * 2) + 1] = accessTypes.B;
            }
            else if (index1B < _firstIndex)
            {
                // To prepend, the old data is copied nOffsetLen pairs to the right. For example,
                // with FirstIndex 5 and six slots, setting index 3 gives a ten-slot array with the
                // old data at offset 4 and FirstIndex 3.
                int nOffsetLen = _firstIndex - index1B;
                AccessType[] accessTypesNew = new AccessType[_accessesData.Length + nOffsetLen * 2];
                Array.Copy(_accessesData, 0, accessTypesNew, nOffsetLen * 2, _accessesData.Length);
                _accessesData = accessTypesNew;
                _firstIndex = index1B;
                // FirstIndex now equals index1B, so this writes slots 0 and 1; any other new pairs
                // in between keep AccessType's default value.
                _accessesData[(index1B - _firstIndex) * 2] = accessTypes.A;
                _accessesData[((index1B - _firstIndex) * 2) + 1] = accessTypes.B;
            }
            else
            {
                // nOffsetLen is the number of pairs past the current last index. For example, with
                // FirstIndex 5 and six slots (last index 7), setting index 9 gives 2, the array
                // grows to ten slots, and the write lands at slots 8 and 9.
                int nOffsetLen = (index1B) - ((_firstIndex + AccessesData.Length / 2) - 1);
                // Array.Resize keeps the existing slots and fills the added ones with AccessType's
                // default value.
                Array.Resize(ref _accessesData, _accessesData.Length + nOffsetLen * 2);
                _accessesData[(index1B - _firstIndex) * 2] = accessTypes.A;
                _accessesData[((index1B - _firstIndex) * 2) + 1] = accessTypes.B;
            }
        }

        /// <summary>
        /// Set AccessTypes (side A only) at index (1B)
        /// </summary>
        /// <param name="index1B"></param>
        /// <param name="accessType"></param>
        public void SetAccessA(int index1B, AccessType accessType)
        {
            if (FirstIndex == NONE_INDEX)
            {
                _accessesData = new AccessType[2];
                _firstIndex = index1B;
                _accessesData[0] = accessType;
                _accessesData[1] = AccessType.None;
            }
            else if (index1B >= _firstIndex && index1B <= _firstIndex + (_accessesData.Length / 2) - 1)
            {
                // Side B at this index is left as it is.
                _accessesData[(index1B - _firstIndex) * 2] = accessType;
            }
            else if (index1B < _firstIndex)
            {
                int nOffsetLen = _firstIndex - index1B;
                AccessType[] accessTypesNew = new AccessType[_accessesData.Length + nOffsetLen * 2];
                Array.Copy(_accessesData, 0, accessTypesNew, nOffsetLen * 2, _accessesData.Length);
                _accessesData = accessTypesNew;
                _firstIndex = index1B;
                _accessesData[(index1B - _firstIndex) * 2] = accessType;
                // A newly created pair gets None on side B, whereas pairs already in range keep
                // their B value.
                _accessesData[((index1B - _firstIndex) * 2) + 1] = AccessType.None;
            }
            else
            {
                int nOffsetLen = (index1B) - ((_firstIndex + AccessesData.Length / 2) - 1);
                Array.Resize(ref _accessesData, _accessesData.Length + nOffsetLen * 2);
                _accessesData[(index1B - _firstIndex) * 2] = accessType;
                _accessesData[((index1B - _firstIndex) * 2) + 1] = AccessType.None;
            }
        }

        /// <summary>
        /// Set AccessTypes (side B only) at index (1B)
        /// </summary>
        /// <param name="index1B"></param>
        /// <param name="accessType"></param>
        public void SetAccessB(int index1B, AccessType accessType)
        {
            if (FirstIndex == NONE_INDEX)
            {
                _accessesData = new AccessType[2];
                _firstIndex = index1B;
                _accessesData[0] = AccessType.None;
                _accessesData[1] = accessType;
            }
            else if (index1B >= _firstIndex && index1B <= _firstIndex + (_accessesData.Length / 2) - 1)
            {
                // Side A at this index is left as it is.
                _accessesData[((index1B - _firstIndex) * 2) + 1] = accessType;
            }
            else if (index1B < _firstIndex)
            {
                int nOffsetLen = _firstIndex - index1B;
                AccessType[] accessTypesNew = new AccessType[_accessesData.Length + nOffsetLen * 2];
                Array.Copy(_accessesData, 0, accessTypesNew, nOffsetLen * 2, _accessesData.Length);
                _accessesData = accessTypesNew;
                _firstIndex = index1B;
                // A newly created pair gets None on side A.
                _accessesData[(index1B - _firstIndex) * 2] = AccessType.None;
                _accessesData[((index1B - _firstIndex) * 2) + 1] = accessType;
            }
            else
            {
                int nOffsetLen = (index1B) - ((_firstIndex + AccessesData.Length / 2) - 1);
                Array.Resize(ref _accessesData, _accessesData.Length + nOffsetLen * 2);
                _accessesData[(index1B - _firstIndex) * 2] = AccessType.None;
                _accessesData[((index1B - _firstIndex) * 2) + 1] = accessType;
            }
        }

    }
}
