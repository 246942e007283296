namespace ElvoTor.CLIQApi.Utils
{
    /// <summary>
    /// Tools for DES key processing and manipulation
    /// </summary>
    public class CLIQAPIDESKeyUtils
    {
        /// <summary>
        /// DES Key bit permutation table
        /// </summary>
        private byte[] CLIQ_BIT_PERM_TABLE = new byte[]{57, 49, 41, 33, 25, 17, 9,
                                                               1, 58, 50, 42, 34, 26, 18,
                                                               10, 2, 59, 51, 43, 35, 27,
                                                               19, 11, 3, 60, 52, 44, 36,
                                                               63, 55, 47, 39, 31, 23, 15,
                                                               7, 62, 54, 46, 38, 30, 22,
                                                               14, 6, 61, 53, 45, 37, 29,
                                                               21, 13, 5, 28, 20, 12, 4};

        #region Public interface

        /// <summary>
        /// Convert follow the table given 64-bit-Key to a reduced (not expanded) 56-bit-Key
        /// </summary>
        /// <param name="key64">64 bit key to permutate</param>
		/// <param name="key56">56 bit reduced key buffer to write the permutated key</param>
        public void PermutateDESKey(byte[] key64, ref byte[] key56)
        {
            // Copy bits from the 64 two the 56 bits key
            var oCLIQAPIBitUtils = new CLIQAPIBitUtils();
            // Table entries are 1-based bit positions, hence the -1. Output bit i takes input bit
            // table[i]-1. key56 must have at least 7 bytes.
            for(int i=0;i<56;i++)
				oCLIQAPIBitUtils.CopyBitArray(ref key56, i, key64, CLIQ_BIT_PERM_TABLE[i] - 1);
        }
		/// <summary>
		/// Converts a given 56-bit-Key to a 64 bit key following the permutation table.
		/// </summary>
		/// <param name="key56">56 bit key to expand to 64 bits</param>
		/// <param name="key64">64 bit key buffer to write the expanded key</param>
		public void ExpandDESKey(byte[] key56, ref byte[] key64)
		{
			// The 64-bit buffer is zeroed first, because only the 56 positions named in the table
			// are written and the remaining 8 bits must end up as 0.
			for (int index = 0; index < 8; index++)
				key64[index] = 0;

			CLIQAPIBitUtils bitUtils = new CLIQAPIBitUtils();
			// This is the inverse mapping of PermutateDESKey: input bit i goes to output bit
			// table[i]-1.
			for (int index = 0; index < 56; index++)
				bitUtils.CopyBitArray(ref key64, CLIQ_BIT_PERM_TABLE[index] - 1, key56, index);
		} 
        #endregion

    }
}
