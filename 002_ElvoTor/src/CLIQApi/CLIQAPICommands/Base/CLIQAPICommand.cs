namespace ElvoTor.CLIQApi.CLIQAPICommands.Base
{
    /// <summary>
    /// Reads the values of a command's data block.
    /// </summary>
    public class CLIQAPICommand
    {
        /// <summary>
        /// The little-endian word that starts at the given index.
        /// </summary>
        public ushort GetWordFromData(byte[] data, int firstByteIndex0B)
        {
            return (ushort)((data[firstByteIndex0B + 1] << 8) + data[firstByteIndex0B]);
        }
    }
}
