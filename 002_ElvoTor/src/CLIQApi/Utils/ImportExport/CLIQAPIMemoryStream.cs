/*
 * A MemoryStream with helpers that write strings as one byte per character, write byte arrays, and
 * copy out the whole content whatever the current position is.
 */
using System;

namespace ElvoTor.CLIQApi.Utils.ImportExport
{
    public class CLIQAPIMemoryStream : System.IO.MemoryStream
    {
        public CLIQAPIMemoryStream()
        {

        }

        public void WriteString(string value)
        {
            // Each char must be at most 255 or Convert.ToByte throws OverflowException; for
            // example "AB" writes 0x41 then 0x42.
            int length = value.Length;
            byte[] bytes = new byte[length];

            for (int i = 0; i < length; i++)
            {
                bytes[i] = Convert.ToByte(value[i]);
            }

            Write(bytes, 0, length);
        }

        public void WriteBytes(byte[] values)
        {
            int length = values.Length;

            for (int i = 0; i < length; i++)
            {
                WriteByte(values[i]);
            }
        }

        /// <summary>
        /// Reads the full Length starting from position 0; without keepPosition the stream is left
        /// at its end.
        /// </summary>
        public byte[] GetBytes(bool keepPosition)
        {
            long originalPosition = Position;

            Position = 0;
            byte[] content = new byte[Length];
            if (Read(content, 0, content.Length) != content.Length)//make sure content was fully read
                throw new Exception();

            if (keepPosition)
            {
                Position = originalPosition;
            }

            return content;
        }
    }
}
