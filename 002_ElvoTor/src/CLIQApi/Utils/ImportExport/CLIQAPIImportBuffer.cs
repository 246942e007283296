/*
 * Reads typed values out of a byte array that is first copied into an in-memory stream and
 * rewound. Every byte goes through GetByte, which undoes a two-byte escape and, once KCDecrypter
 * is set, reads the stream in blocks of BlockSize escaped bytes and decrypts each block before
 * serving its bytes one at a time. Each block's received ciphertext becomes the initial vector for
 * the next block, so blocks must be read in stream order. ReadByte, ReadUshort and ReadUInteger
 * first check a tag byte; the string and length-prefixed byte readers take a one-byte length
 * instead.
 */
using ElvoTor.CLIQApi.Utils.Encryption;
using System;
using System.Linq;
using System.Text;

namespace ElvoTor.CLIQApi.Utils.ImportExport
{
    public class CLIQAPIImportBuffer
    {
        #region GlobalData
        /// <summary>
        /// While this is null, GetByte reads the stream byte by byte with no decryption.
        /// </summary>
        private CLIQAPIEncrypter _KCDecrypter = null;
        /// <summary>
        /// Index of the next plaintext byte in _CurrentBlock; once it reaches _BlockSize, the next
        /// GetByte reads a new block.
        /// </summary>
        private int _CurrentBlockPos = 0;
        private byte[] _CurrentBlock;
        private CLIQAPIMemoryStream _Stream = new CLIQAPIMemoryStream();
        private int _BlockSize = 16;
        #endregion
        #region Constructor

        public CLIQAPIImportBuffer(byte[] data)
        {
            // Throws if data is null, because data.Length is read; rewinding afterwards makes
            // reads start at the first byte.
            _Stream.Write(data, 0, data.Length);
            _Stream.Position = 0;
        }
        #endregion
        #region Properties
        public CLIQAPIEncrypter KCDecrypter
        {
            get
            {
                return _KCDecrypter;
            }
            set
            {
                _KCDecrypter = value;
            }
        }
        public int BlockSize
        {
            get
            {
                return _BlockSize;
            }
            set
            {
                _BlockSize = value;
            }
        }


        #endregion
        #region Read Methods
        public byte ReadByte()
        {
            var type_tag = GetByte();
            // The value must be preceded by tag 2, otherwise the read stops with an exception
            // after consuming the tag.
            if (type_tag != 2)
                //type error
                throw new Exception("CL_In_00001");

            return GetByte();

        }
        public string ReadString()
        {
            // The length is one byte, so a string holds at most 255 bytes; bytes below 32 are
            // consumed but dropped, so 3, 65, 10, 66 gives "AB".
            byte len = GetByte();
            var b = new StringBuilder(len);

            for (int i = 0; i < len; i++)
            {
                byte next_char = GetByte();

                // only printable characters are acceptable
                if (next_char >= 32)
                {
                    // Convert.ToChar gives the char whose code equals the byte value.
                    b.Append(Convert.ToChar(next_char));
                } // else skip this character
            }
            return b.ToString();
        }
        public byte[] ReadBytes(int len)
        {
            var a = new byte[len];

            // No tag or length byte is read here; the caller supplies the count.
            for (int i = 1; i <= len; i++)
            {
                byte temp = GetByte();
                a[i - 1] = temp;
            }

            return a;
        }
        public byte[] ReadBytes()
        {
            var len = GetByte();

            var a = new byte[len];

            for (int i = 1; i <= len; i++)
            {
                byte temp = GetByte();
                a[i - 1] = temp;
            }

            return a;
        }
        public ushort ReadUshort()
        {
            var type_tag = GetByte();
            if (type_tag != 2)
                //type error
                throw new Exception("CL_In_00002");

            var b = new byte[2];

            b[0] = GetByte();
            b[1] = GetByte();

            // BitConverter follows the machine's byte order; on little-endian hardware 0x34, 0x12
            // gives 0x1234.
            return BitConverter.ToUInt16(b, 0);
        }
        public int ReadUInteger()
        {
            var type_tag = GetByte();
            if (type_tag != 4)
                //type error
                throw new Exception("CL_In_00003");

            var b = new byte[4];

            b[0] = GetByte();
            b[1] = GetByte();
            b[2] = GetByte();
            b[3] = GetByte();

            // The unsigned value is cast to int, so FF FF FF FF comes back as -1.
            return (int)BitConverter.ToUInt32(b, 0);
        }

        #endregion
        private bool IsEncrypted()
        {
            return KCDecrypter != null;
        }
        public byte GetByte()
        {
            if (!IsEncrypted())
            {
                // no encryption, get it now
                byte ret = (byte)_Stream.ReadByte();
                // An escape byte 3 means the next byte carries the value plus 4, so 3, 7 yields 3;
                // two stream bytes are consumed for one result byte.
                if (ret == 3)
                {
                    // CR LF!
                    ret = (byte)_Stream.ReadByte();
                    ret -= 4;
                }

                return ret;
            }


            // A new block is read on the first encrypted read or after all BlockSize bytes of the
            // current one have been served.
            if (_CurrentBlock == null || _CurrentBlockPos >= _BlockSize)
            {
                // new block, take next one, decrypt it

                var next_block = new byte[_BlockSize];
                for (int i = 0; i < _BlockSize; i++)
                {
                    byte ret = (byte)_Stream.ReadByte();
                    if (ret == 3)
                    {
                        // CR LF!
                        ret = (byte)_Stream.ReadByte();
                        ret -= 4;
                    }
                    next_block[i] = ret;
                }

                _CurrentBlock = _KCDecrypter.Decrypt(next_block);
                // The received ciphertext block, not its plaintext, is passed on as the next
                // initial vector, after this block has been decrypted.
                _KCDecrypter.SetInitialVector(next_block);
                _CurrentBlockPos = 0;
            }
            byte ret_val = _CurrentBlock[_CurrentBlockPos];
            _CurrentBlockPos++;
            return ret_val;
        }


    }
}
