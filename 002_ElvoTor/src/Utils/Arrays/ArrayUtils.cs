using System;

namespace ElvoTor.Utils.Arrays
{
    /// <summary>
    /// Copies, joins, cuts and compares byte arrays.
    /// </summary>
    public class ArrayUtils
    {
        #region Public methods

        /// <summary>
        /// A copy of the array.
        /// </summary>
        public byte[] CloneArray(byte[] array)
        {
            return (byte[])array.Clone();
        }

        /// <summary>
        /// length bytes of the array from start.
        /// </summary>
        public byte[] Slice(byte[] array, int start, int length)
        {
            byte[] slice = new byte[length];
            Array.Copy(array, start, slice, 0, length);
            return slice;
        }

        /// <summary>
        /// A new array: the bytes of target followed by those of arrayToAppend.
        /// </summary>
        public byte[] AppendArrayToArray(byte[] arrayToAppend, byte[] target)
        {
            byte[] result = new byte[target.Length + arrayToAppend.Length];
            Array.Copy(target, 0, result, 0, target.Length);
            Array.Copy(arrayToAppend, 0, result, target.Length, arrayToAppend.Length);
            return result;
        }

        /// <summary>
        /// Copies length bytes of source from sourceIndex into destination from destinationIndex.
        /// </summary>
        public void CopyArrayIntoArray(byte[] source, int sourceIndex, ref byte[] destination, int destinationIndex, int length)
        {
            Array.Copy(source, sourceIndex, destination, destinationIndex, length);
        }

        /// <summary>
        /// A copy of the array with its bytes in the opposite order.
        /// </summary>
        public byte[] ReverseArray(byte[] array)
        {
            byte[] reversed = CloneArray(array);
            Array.Reverse(reversed);
            return reversed;
        }

        /// <summary>
        /// Whether both arrays hold the same bytes.
        /// </summary>
        public bool CompareArrays(byte[] first, byte[] second)
        {
            if (first == null || second == null)
                return first == second;

            if (first.Length != second.Length)
                return false;

            for (int index = 0; index < first.Length; index++)
            {
                if (first[index] != second[index])
                    return false;
            }

            return true;
        }

        #endregion
    }
}
