namespace ElvoTor.UIModel.ViewProgressTasks
{
    /// <summary>
    /// Kind of element an import issue is about.
    /// </summary>
    public enum FileFormatsImportIssueElementType
    {
        Cylinder,
        Person,
        HandOut,
        RemotePD,
        Firmware
    }
}
