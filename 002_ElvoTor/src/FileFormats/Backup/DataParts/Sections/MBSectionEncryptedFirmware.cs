namespace ElvoTor.FileFormats.Backup.DataParts.Sections
{
    /// <summary>
    /// One encrypted firmware image in a backup.
    /// </summary>
    public class MBSectionEncryptedFirmware
    {
        public int IDSystem { get; set; }
        public int Type { get; set; }
        public int VersionMajor { get; set; }
        public int VersionMinor { get; set; }
        public int VersionStamp { get; set; }
        public byte[] Firmware { get; set; }
    }
}
