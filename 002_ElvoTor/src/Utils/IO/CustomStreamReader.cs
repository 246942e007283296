using System;
using System.IO;
using System.Text;

namespace ElvoTor.Utils.IO
{
    /// <summary>
    /// Reads the values of a binary file in little-endian order. Texts, byte blocks and images are
    /// stored as a 32-bit length followed by their bytes (texts in UTF-8); dates as their 64-bit
    /// binary form.
    /// </summary>
    public class CustomStreamReader : ICustomStreamReader
    {
        #region Fields
        private readonly BinaryReader _reader;
        #endregion

        #region Constructor

        public CustomStreamReader(Stream stream)
        {
            _reader = new BinaryReader(stream, Encoding.UTF8);
        }

        #endregion

        #region Properties

        public long Length
        {
            get { return _reader.BaseStream.Length; }
        }

        public long Position
        {
            get { return _reader.BaseStream.Position; }
            set { _reader.BaseStream.Position = value; }
        }

        #endregion

        #region Public methods

        public void Dispose()
        {
            _reader.Dispose();
        }

        public byte[] ReadToEnd()
        {
            return ReadFixedBytes((int)(Length - Position));
        }

        /// <summary>
        /// A text of a fixed number of bytes, without the zeros that pad it.
        /// </summary>
        public string ReadFixedString(int length)
        {
            return Encoding.UTF8.GetString(ReadFixedBytes(length)).TrimEnd('\0');
        }

        public string ReadString()
        {
            return Encoding.UTF8.GetString(ReadStringAsBytes());
        }

        public byte[] ReadStringAsBytes()
        {
            return ReadBytes();
        }

        public bool ReadBoolean()
        {
            return _reader.ReadBoolean();
        }

        public byte ReadByte()
        {
            return _reader.ReadByte();
        }

        public int ReadInteger()
        {
            return _reader.ReadInt32();
        }

        public ushort ReadWord()
        {
            return _reader.ReadUInt16();
        }

        public short ReadShort()
        {
            return _reader.ReadInt16();
        }

        public long ReadLong()
        {
            return _reader.ReadInt64();
        }

        public double ReadDouble()
        {
            return _reader.ReadDouble();
        }

        /// <summary>
        /// Exactly the number of bytes given; throws at the end of the file.
        /// </summary>
        public byte[] ReadFixedBytes(int length)
        {
            byte[] bytes = _reader.ReadBytes(length);
            if (bytes.Length != length)
            {
                throw new EndOfStreamException();
            }

            return bytes;
        }

        public byte[] ReadBytes()
        {
            int length = ReadInteger();
            if (length < 0 || length > Length - Position)
            {
                throw new InvalidDataException();
            }

            return ReadFixedBytes(length);
        }

        public DateTime ReadDateTime()
        {
            return DateTime.FromBinary(ReadLong());
        }

        public byte[] ReadImage()
        {
            return ReadBytes();
        }

        #endregion
    }
}
