namespace ElvoTor.Managers.Logs.Types
{
    /// <summary>
    /// Function code of an electronic entity in a business log entry.
    /// </summary>
    public enum LogBusinessEntityFCode
    {
        Unknown,
        CKey,
        NormalKey,
        DynamicKey,
        Cylinder,
        WallPD,
        MobilePD
    }
}
