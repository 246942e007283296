/*
 * Declares a stream reader contract that reads typed values, strings, byte arrays, dates and
 * images from the current position.
 */
using System;
namespace ElvoTor.Utils.IO {
    public interface ICustomStreamReader {
        void Dispose();
        long Length { get; }
        /// <summary>
        /// Position is settable, so callers can move within the stream before a read; Length gives
        /// the total size.
        /// </summary>
        long Position { get; set; }
        byte[] ReadToEnd();
        string ReadFixedString(int length);
        string ReadString();
        byte[] ReadStringAsBytes();
        bool ReadBoolean();
        byte ReadByte();
        int ReadInteger();
        ushort ReadWord();
        short ReadShort();
        long ReadLong();
        double ReadDouble();
        byte[] ReadFixedBytes(int length);
        byte[] ReadBytes();
        DateTime ReadDateTime();
        byte[] ReadImage();
    }
}
