namespace ElvoTor.CLIQApi.Types
{
    /// <summary>
    /// Port of the programming device a command goes to.
    /// </summary>
    public enum CLIQAPIPDPort
    {
        SystemKey,
        Key,
        Cylinder,
        PD
    }
}
