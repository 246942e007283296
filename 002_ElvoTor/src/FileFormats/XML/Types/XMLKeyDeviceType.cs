namespace ElvoTor.FileFormats.XML.Types
{
    /// <summary>
    /// Device type of a key group in the XML file.
    /// </summary>
    public enum XMLKeyDeviceType
    {
        NK,
        TK
    }
}
