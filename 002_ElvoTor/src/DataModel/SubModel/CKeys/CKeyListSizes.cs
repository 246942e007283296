/*
 * Holds six maximum list sizes as 32-bit integers, and packs them into or reads them from a fixed
 * 24-byte block, four bytes each in declaration order. CloneEntity and AssignEntity copy all six
 * values between instances, and Compare checks them field by field. The byte constructor and
 * GetBytes use the same offsets, so a block written by GetBytes reads back into equal values on a
 * machine with the same byte order.
 */
using System;
using System.Text;

using ElvoTor.Utils.Base;

namespace ElvoTor.DataModel.SubModel.CKeys
{
    public class CKeyListSizes : PropertyChangedNotifier
    {
        private int _LOTMaxSize;
        private int _LOALMaxSize;
        private int _NATMaxSize;
        private int _FATMaxSize;
        private int _ATBufferMaxSize;
        private int _SysLogMaxSize;


        public CKeyListSizes()
        {
            LOTMaxSize = 0;
            LOALMaxSize = 0;
            NATMaxSize = 0;
            FATMaxSize = 0;
            ATBufferMaxSize = 0;
            SysLogMaxSize = 0;
        }

        public CKeyListSizes(int lotMaxSize, int loalMaxSize, int natMaxSize, int fatMaxSize, int atBufferMaxSize, int sysLogMaxSize)
        {
            LOTMaxSize = lotMaxSize;
            LOALMaxSize = loalMaxSize;
            NATMaxSize = natMaxSize;
            FATMaxSize = fatMaxSize;
            ATBufferMaxSize = atBufferMaxSize;
            SysLogMaxSize = sysLogMaxSize;
        }

        /// <summary>
        /// An array whose length is not exactly 24 is ignored, and all six sizes stay at zero. A
        /// null array throws on the Length check.
        /// </summary>
        public CKeyListSizes(byte[] listSizes)
        {
            if (listSizes.Length != 24)
                return;

            // BitConverter uses the machine's byte order. For example, on a little-endian machine
            // the bytes 0x10 0x00 0x00 0x00 at offsets 0 to 3 give LOTMaxSize 16.
            LOTMaxSize = BitConverter.ToInt32(listSizes, 0);
            LOALMaxSize = BitConverter.ToInt32(listSizes, 4);
            NATMaxSize = BitConverter.ToInt32(listSizes, 8);
            FATMaxSize = BitConverter.ToInt32(listSizes, 12);
            ATBufferMaxSize = BitConverter.ToInt32(listSizes, 16);
            SysLogMaxSize = BitConverter.ToInt32(listSizes, 20);
        }

        public int LOTMaxSize { get { return _LOTMaxSize; } set { _LOTMaxSize = value; } }
        public int LOALMaxSize { get { return _LOALMaxSize; } set { _LOALMaxSize = value; } }
        public int NATMaxSize { get { return _NATMaxSize; } set { _NATMaxSize = value; } }
        public int FATMaxSize { get { return _FATMaxSize; } set { _FATMaxSize = value; } }
        public int ATBufferMaxSize { get { return _ATBufferMaxSize; } set { _ATBufferMaxSize = value; } }
        public int SysLogMaxSize { get { return _SysLogMaxSize; } set { _SysLogMaxSize = value; } }


        /// <summary>
        /// Returns a new, independent instance with the same six values.
        /// </summary>
        public CKeyListSizes CloneEntity()
        {
            return new CKeyListSizes
            {
                LOTMaxSize = this.LOTMaxSize,
                LOALMaxSize = this.LOALMaxSize,
                NATMaxSize = this.NATMaxSize,
                FATMaxSize = this.FATMaxSize,
                ATBufferMaxSize = this.ATBufferMaxSize,
                SysLogMaxSize = this.SysLogMaxSize
            };
        }

        public void AssignEntity(CKeyListSizes cKeyListSizes)
        {
            this.LOTMaxSize = cKeyListSizes.LOTMaxSize;
            this.LOALMaxSize = cKeyListSizes.LOALMaxSize;
            this.NATMaxSize = cKeyListSizes.NATMaxSize;
            this.FATMaxSize = cKeyListSizes.FATMaxSize;
            this.ATBufferMaxSize = cKeyListSizes.ATBufferMaxSize;
            this.SysLogMaxSize = cKeyListSizes.SysLogMaxSize;
        }

        /// <summary>
        /// Returns false at the first size that differs, and true only when all six match. Neither
        /// argument is checked, so both must be non-null.
        /// </summary>
        public static bool Compare(CKeyListSizes listSizes1, CKeyListSizes listSizes2)
        {          
            if (listSizes1.LOTMaxSize != listSizes2.LOTMaxSize)
                return false;

            if (listSizes1.LOALMaxSize != listSizes2.LOALMaxSize)
                return false;

            if (listSizes1.NATMaxSize != listSizes2.NATMaxSize)
                return false;

            if (listSizes1.FATMaxSize != listSizes2.FATMaxSize)
                return false;

            if (listSizes1.ATBufferMaxSize != listSizes2.ATBufferMaxSize)
                return false;

            if (listSizes1.SysLogMaxSize != listSizes2.SysLogMaxSize)
                return false;

            return true;
        }


        /// <summary>
        /// Each value fills four bytes at an offset of four times its position. So SysLogMaxSize,
        /// the sixth, lands at bytes 20 to 23, and the array is always 24 bytes long.
        /// </summary>
        public byte[] GetBytes()
        {
            const int size = 24;
            byte[] bytes = new byte[size];

            Array.Copy(BitConverter.GetBytes(LOTMaxSize), 0, bytes, 0, 4);
            Array.Copy(BitConverter.GetBytes(LOALMaxSize), 0, bytes, 4, 4);
            Array.Copy(BitConverter.GetBytes(NATMaxSize), 0, bytes, 8, 4);
            Array.Copy(BitConverter.GetBytes(FATMaxSize), 0, bytes, 12, 4);
            Array.Copy(BitConverter.GetBytes(ATBufferMaxSize), 0, bytes, 16, 4);
            Array.Copy(BitConverter.GetBytes(SysLogMaxSize), 0, bytes, 20, 4);

            return bytes;
        }
    }
}
