/*
 * Holds maximum and current sizes of several cylinder lists. The six stored maxima (LOAKMaxSize,
 * LOUKMaxSize, NATMaxSize, FATMaxSize, Reserved, SysLogMaxSize) form a 24-byte block that the
 * byte[] constructor reads and GetBytes writes. They are also the only values that CloneEntity,
 * AssignEntity and Compare handle. The current sizes and the AGId and CKAGId values are set only
 * through their properties.
 */
using ElvoTor.Utils.Base;
using System;
using System.Text;

namespace ElvoTor.DataModel.SubModel.Cylinders
{
    public class CylinderListSizes : PropertyChangedNotifier
    {
        private int _LOAKMaxSize;
        private int _LOUKMaxSize;
        private int _NATMaxSize;
        private int _FATMaxSize;
        private int _Reserved;
        private int _LOAKCurrentSize;
        private int _LOUKCurrentSize;
        private int _NATCurrentSize;
        private int _FATCurrentSize;

        private int _SysLogMaxSize;
        private int _SysLogCurrentSize;
        private int _AGIdMaxSize;
        private int _AGIdCurrentSize;
        private int _CKAGIdMaxSize;
        private int _CKAGIdCurrentSize;

        public CylinderListSizes()
        {
            LOAKMaxSize = 0;
            LOUKMaxSize = 0;
            NATMaxSize = 0;
            FATMaxSize = 0;
            Reserved = 0;
            SysLogMaxSize = 0;
        }

        /// <summary>
        /// Sets the six stored maxima. All current sizes and the AGId values start at zero.
        /// </summary>
        public CylinderListSizes(int loakMaxSize, int loukMaxSize, int natMaxSize, int fatMaxSize, int reserved, int sysLogMaxSize)
        {
            LOAKMaxSize = loakMaxSize;
            LOUKMaxSize = loukMaxSize;
            NATMaxSize = natMaxSize;
            FATMaxSize = fatMaxSize;
            Reserved = reserved;
            SysLogMaxSize = sysLogMaxSize;
        }

        /// <summary>
        /// Reads the six maxima from 4-byte slots at offsets 0, 4, 8, 12, 16 and 20, in the
        /// platform's byte order. This is the same layout GetBytes writes.
        /// </summary>
        public CylinderListSizes(byte[] listSizes)
        {
            // Any length other than 24 leaves every value at zero instead of throwing. A null
            // array throws when Length is read.
            if (listSizes.Length != 24) return;
            LOAKMaxSize = BitConverter.ToInt32(listSizes, 0);
            LOUKMaxSize = BitConverter.ToInt32(listSizes, 4);
            NATMaxSize = BitConverter.ToInt32(listSizes, 8);
            FATMaxSize = BitConverter.ToInt32(listSizes, 12);
            Reserved = BitConverter.ToInt32(listSizes, 16);
            SysLogMaxSize = BitConverter.ToInt32(listSizes, 20);
        }

        public int LOAKMaxSize { get => _LOAKMaxSize; set => _LOAKMaxSize = value; }
        public int LOUKMaxSize { get => _LOUKMaxSize; set => _LOUKMaxSize = value; }
        public int NATMaxSize { get => _NATMaxSize; set => _NATMaxSize = value; }
        public int FATMaxSize { get => _FATMaxSize; set => _FATMaxSize = value; }
        public int Reserved { get => _Reserved; set => _Reserved = value; }

        public int LOAKCurrentSize { get => _LOAKCurrentSize; set => _LOAKCurrentSize = value; }
        public int LOUKCurrentSize { get => _LOUKCurrentSize; set => _LOUKCurrentSize = value; }
        public int NATCurrentSize { get => _NATCurrentSize; set => _NATCurrentSize = value; }
        public int FATCurrentSize { get => _FATCurrentSize; set => _FATCurrentSize = value; }

        public int SysLogMaxSize { get => _SysLogMaxSize; set => _SysLogMaxSize = value; }
        public int SysLogCurrentSize { get => _SysLogCurrentSize; set => _SysLogCurrentSize = value; }
        public int AGIdMaxSize { get => _AGIdMaxSize; set => _AGIdMaxSize = value; }
        public int AGIdCurrentSize { get => _AGIdCurrentSize; set => _AGIdCurrentSize = value; }
        public int CKAGIdMaxSize { get => _CKAGIdMaxSize; set => _CKAGIdMaxSize = value; }
        public int CKAGIdCurrentSize { get => _CKAGIdCurrentSize; set => _CKAGIdCurrentSize = value; }

        /// <summary>
        /// The copy starts with every current size and AGId value at zero, whatever this instance
        /// holds.
        /// </summary>
        public CylinderListSizes CloneEntity()
        {
            return new CylinderListSizes
            {
                LOAKMaxSize = this.LOAKMaxSize,
                LOUKMaxSize = this.LOUKMaxSize,
                NATMaxSize = this.NATMaxSize,
                FATMaxSize = this.FATMaxSize,
                Reserved = this.Reserved,
                SysLogMaxSize = this.SysLogMaxSize
            };
        }

        /// <summary>
        /// Overwrites the six stored maxima in place and leaves this instance's current sizes
        /// unchanged. A null argument throws.
        /// </summary>
        public void AssignEntity(CylinderListSizes cylinderListSizes)
        {
            LOAKMaxSize = cylinderListSizes.LOAKMaxSize;
            LOUKMaxSize = cylinderListSizes.LOUKMaxSize;
            NATMaxSize = cylinderListSizes.NATMaxSize;
            FATMaxSize = cylinderListSizes.FATMaxSize;
            Reserved = cylinderListSizes.Reserved;
            SysLogMaxSize = cylinderListSizes.SysLogMaxSize;
        }

        /// <summary>
        /// True when the six stored maxima match, even if the current sizes differ. A null argument
        /// on either side throws.
        /// </summary>
        public static bool Compare(CylinderListSizes listSizes1, CylinderListSizes listSizes2)
        {
            if (listSizes1.LOAKMaxSize != listSizes2.LOAKMaxSize) return false;
            if (listSizes1.LOUKMaxSize != listSizes2.LOUKMaxSize) return false;
            if (listSizes1.NATMaxSize != listSizes2.NATMaxSize) return false;
            if (listSizes1.FATMaxSize != listSizes2.FATMaxSize) return false;
            if (listSizes1.Reserved != listSizes2.Reserved) return false;
            if (listSizes1.SysLogMaxSize != listSizes2.SysLogMaxSize) return false;
            return true;
        }

        /// <summary>
        /// Each value is written as four bytes in the platform's byte order, so the block
        /// round-trips through the byte[] constructor on a machine with the same byte order.
        /// Example: LOAKMaxSize 100 on a little-endian machine gives bytes 100, 0, 0, 0 at offsets
        /// 0 to 3.
        /// </summary>
        public byte[] GetBytes()
        {
            byte[] output = new byte[24];
            Array.Copy(BitConverter.GetBytes(LOAKMaxSize), 0, output, 0, 4);
            Array.Copy(BitConverter.GetBytes(LOUKMaxSize), 0, output, 4, 4);
            Array.Copy(BitConverter.GetBytes(NATMaxSize), 0, output, 8, 4);
            Array.Copy(BitConverter.GetBytes(FATMaxSize), 0, output, 12, 4);
            Array.Copy(BitConverter.GetBytes(Reserved), 0, output, 16, 4);
            Array.Copy(BitConverter.GetBytes(SysLogMaxSize), 0, output, 20, 4);
            return output;
        }

        /// <summary>
        /// True when any of the NAT, FAT or SysLog maxima is nonzero. LOAK, LOUK and Reserved are
        /// not checked, so an instance with only LOAK and LOUK set still gives false.
        /// </summary>
        public bool HasCompleteLists()
        {
            if (NATMaxSize != 0 || FATMaxSize != 0 || SysLogMaxSize != 0) return true;
            return false;
        }
    }
}
