using System;
using System.Text;

namespace ElvoTor.Utils.Hexadecimal
{
    /// <summary>
    /// Turns byte arrays into hexadecimal text (two lowercase digits a byte) and back.
    /// </summary>
    public class HexadecimalUtils
    {
        #region Public methods

        /// <summary>
        /// The bytes as hexadecimal text, two lowercase digits a byte.
        /// </summary>
        public string ByteArrayToHexadecimal(byte[] array)
        {
            StringBuilder stringBuilder = new StringBuilder(array.Length * 2);
            for (int i = 0; i < array.Length; i++)
            {
                stringBuilder.Append(array[i].ToString("x2"));
            }
            return stringBuilder.ToString();
        }

        /// <summary>
        /// The bytes written as hexadecimal text; an empty text gives an empty array.
        /// </summary>
        public byte[] HexadecimalToByteArray(string hexadecimal)
        {
            byte[] result = new byte[hexadecimal.Length / 2];
            for (int i = 0; i < result.Length; i++)
            {
                result[i] = Convert.ToByte(hexadecimal.Substring(i * 2, 2), 16);
            }
            return result;
        }

        #endregion
    }
}
