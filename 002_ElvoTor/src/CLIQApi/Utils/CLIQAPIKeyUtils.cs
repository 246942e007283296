using System;
using System.Security.Cryptography;

namespace ElvoTor.CLIQApi.Utils
{
	/// <summary>
	/// Tools for permutating and expanding key arrays.
	/// </summary>
	public class CLIQAPIKeyUtils 
	{
		public CLIQAPIKeyUtils()
		{
		}
		/// <summary>
		/// Takes a octet array of length keyLen. Reduces the 64 bit Keys from the 
		/// array to 56 bit. Every eigth bit is ignored. Inserts offset zero bytes 
		/// after every 7 bytes. The result is stored in the dataOutArray.
		/// </summary>
		/// <param name="dataIn">Array of bytes with the keys to be permutated</param>
		/// <param name="dataOut">Array of bytes to the permutated keys to be written</param>
		/// <param name="keyLen">DES keys length in the array</param>
		/// <param name="offset">Additional bytes of padding to be added once desKey bytes has been added</param>
        public void PermutateKey(byte[] dataIn, ref byte[] dataOut, int keyLen, int offset)
        {
            var oDESKeyUtils = new CLIQAPIDESKeyUtils();
            int posIn = 0;
            int posOut = 0;
            // Each pass consumes one 8-byte input key and writes 7 bytes to the output. keyLen
            // counts input bytes, so 16 gives two passes.
            while (keyLen > 0)
            {
                // Reset the number of bytes given in offset to data
                this.Reset(ref dataOut, posOut, 0, offset);
                // Permutate the key (64 to 56 bits)
                var key64 = new byte[8];
                Array.Copy(dataIn, posIn, key64, 0, 8);
                var key56 = new byte[7];
                oDESKeyUtils.PermutateDESKey(key64, ref key56);
                // Copy the data
                Array.Copy(key56, 0, dataOut, posOut, 7);
                // Move to the next chart
                keyLen -= 8;
                posIn += 8;
                // The output advances by offset, not by 7, so offset must be at least 7 or the
                // slots overlap.
                posOut += offset;
            }
        }
        /// <summary>
		/// Converts a given 64-bit-Key to a 56 bit key following the permutation table.
		/// </summary>
		/// <param name="key64">64 bit key to reduce to 56 bits</param>
		/// <param name="key56">56 bit key buffer to write the reduced key</param>
		public void PermutateKey(byte[] key64, ref byte[] key56)
		{
			//Copy bits from the 64 two the 56 bits key
			var oCLIQAPIBitUtils = new CLIQAPIBitUtils();
			// This is the same mapping as CLIQAPIDESKeyUtils.PermutateDESKey, driven by this
			// class's own copy of the table.
			for (int i=0;i<56;i++)
				oCLIQAPIBitUtils.CopyBitArray(ref key56, i, key64, CLIQ_BIT_PERM_TABLE[i]-1);
		} 
        /// <summary>
        /// Takes a 56-bit-Keys array of length keyLen. Expands the 56 bit Keys from the array to 64 bits.
        /// Inserts a zero as every eighth bit. Inserts offset zero bytes after every seven bytes.
        /// The result is stored in the genericArray.
        /// </summary>
        /// <param name="dataIn">Array of desKey bytes to be permutated</param>
        /// <param name="dataOut">Array of bytes to the permutated keys to be written</param>
        /// <param name="keyLen">DES keys length in the array</param>
        /// <param name="offset">Additional bytes of padding to be added once desKey bytes has been expanded</param>
        public void ExpandKey(byte[] dataIn, ref byte[] dataOut, int keyLen, int offset)
        {
            var bufferPos = 0;
            var clearedBufferPos = 0;
            var oDESKeyUtils = new CLIQAPIDESKeyUtils();
            // Each pass reads 7 bytes at a stride of offset and writes 8 bytes contiguously.
            // keyLen 16 with offset 8 reads input bytes 0..6 and 8..14, and writes output bytes
            // 0..15.
            while (keyLen > 0)
            {
                // Expand key
                byte[] key56 = new byte[7];
                Array.Copy(dataIn, bufferPos, key56, 0, 7);
                // Expand the key (56 to 64 bit)
                var key64 = new byte[8];
                oDESKeyUtils.ExpandDESKey(key56, ref key64);
                // Copy the expanded keys with offset into the output array
                // Copy the data
                Array.Copy(key64, 0, dataOut, clearedBufferPos, 8);
                // Move to the next chart
                keyLen -= 8;
                bufferPos += offset;
                clearedBufferPos += 8;
            }
        }

        /// <summary>
		/// Converts a given 56-bit-Key to a 64 bit key following the permutation table.
		/// </summary>
		/// <param name="key56">56 bit key to expand to 64 bits</param>
		/// <param name="key64">64 bit key buffer to write the expanded key</param>
		public void ExpandKey(byte[] key56, ref byte[] key64)
        {
            //Clear the data
            Array.Clear(key64, 0, 8);

            //Copy bits from the 56 to the 64 bits key
            var oCLIQAPIBitUtils = new CLIQAPIBitUtils();
            for(int i=0;i<56;i++)
                oCLIQAPIBitUtils.CopyBitArray(ref key64, CLIQ_BIT_PERM_TABLE[i] - 1, key56, i);
        }

        #region Protected members
        /// <summary>
        /// Key bit permutation table
        /// </summary>
        private static byte[] CLIQ_BIT_PERM_TABLE = new byte[]{57, 49, 41, 33, 25, 17, 9,
                                                               1, 58, 50, 42, 34, 26, 18,
                                                               10, 2, 59, 51, 43, 35, 27,
                                                               19, 11, 3, 60, 52, 44, 36,
                                                               63, 55, 47, 39, 31, 23, 15,
                                                               7, 62, 54, 46, 38, 30, 22,
                                                               14, 6, 61, 53, 45, 37, 29,
                                                               21, 13, 5, 28, 20, 12, 4};

        /// <summary>
        /// Appends cnt bytes of data (given by the value passed in the data parameter) to the destination array represented by destArray. The bytes are written starting at the location destPos.
        /// </summary>
        /// <param name="destArray">Destination array</param>
        /// <param name="destPos">Destination array position</param>
        /// <param name="data">Data byte to write</param>
        /// <param name="cnt">Number of times the byte must be written</param>
        protected void Reset(ref byte[] destArray, int destPos, byte data, int cnt)
        {
            // Bytes destPos through destPos+cnt-1 are written; a count of 0 or less writes
            // nothing.
            for (int i = 1; i <= cnt; i++)
                destArray[destPos + i-1] = data;
        }
        #endregion
    }
}
