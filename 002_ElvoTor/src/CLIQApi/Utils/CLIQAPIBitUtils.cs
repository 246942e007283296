namespace ElvoTor.CLIQApi.Utils
{
	/// <summary>
	/// Tools for manipulating bits in byte arrays
	/// </summary>
	public class CLIQAPIBitUtils
	{
		#region Public members
		/// <summary>
		/// Returns the bit <code>index</code> of the array <code>valueArray</code>
		/// </summary>
		/// <param name="arrayValue">Array of bytes</param>
		/// <param name="bitIndex">Index of bit to get</param>
		/// <returns></returns>
		public bool GetBitArray(byte[] arrayValue, int bitIndex)
		{
			// Bit 0 is the most significant bit of byte 0. For example, bitIndex 10 is byte 1,
			// mask 0x20. An index past the array length throws IndexOutOfRangeException.
			int iByteIndex = bitIndex / 8;
			int iByteBitIndexB = bitIndex - iByteIndex * 8;
			byte byteWithBit = arrayValue[iByteIndex];
			
			int iByteWithBitValue = CLIQAPIBitValues[iByteBitIndexB];

			if ((byteWithBit & iByteWithBitValue) != 0)
				return true;
			return false;
        }
        /// <summary>
        /// Sets the the index bit of the <code>valueArray</code> array
        /// </summary>
        /// <param name="valueArray">Array of bytes</param>
        /// <param name="bitIndex">Index of bit to set</param>
        /// <param name="set">True if the bit must be set to one, false to zero</param>
		public void SetBitArray(ref byte[] valueArray, int bitIndex, bool set)
		{
			// Only the chosen bit changes; the other bits in the byte are preserved.
			int iByteIndex = bitIndex / 8;
			int iByteBitIndex = bitIndex - iByteIndex * 8;
			if (!set)
				valueArray[iByteIndex] &= (byte)(~CLIQAPIBitValues[iByteBitIndex]);
			else
				valueArray[iByteIndex] |= CLIQAPIBitValues[iByteBitIndex];
		}
        /// <summary>
		/// Copies the bitDest bit of destArray from the byte bitSource of the sourceArray
        /// </summary>
        /// <param name="destArray">Array of bytes to copy the byte to</param>
        /// <param name="destBitIndex">Index of bit of the destination to copy the source to</param>
        /// <param name="sourceArray">Array of bytes to copy the byte from</param>
        /// <param name="sourceBitIndex">Index of bit of the source to copy the destination from</param>
		public void CopyBitArray(ref byte[] destArray, int destBitIndex, byte[] sourceArray, int sourceBitIndex)
		{
			// Source and destination may use different indexing patterns, but both follow the
			// MSB-first order of GetBitArray.
			SetBitArray(ref destArray, destBitIndex, GetBitArray(sourceArray, sourceBitIndex));
		}

        #endregion

        #region Protected members

        /// <summary>
        /// Local copy of all available bit values
        /// </summary>
		private byte[] CLIQAPIBitValues = new byte[8] { 0x80, 0x40, 0x20, 0x10, 0x08, 0x04, 0x02, 0x01 };
        #endregion
    }
}
