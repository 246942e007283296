namespace ElvoTor.FileFormats.XML.Types
{
    /// <summary>
    /// Device type of a remote programming device in the XML file.
    /// </summary>
    public enum XMLRemotePDType
    {
        WALL_PD,
        MOBILE_PD
    }
}
