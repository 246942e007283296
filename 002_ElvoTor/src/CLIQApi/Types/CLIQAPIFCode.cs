namespace ElvoTor.CLIQApi.Types
{
    /// <summary>
    /// Function code of a CLIQ element: what kind of device it is.
    /// </summary>
    public enum CLIQAPIFCode
    {
        None,
        Unknown,
        NormalLock,
        NormalKey,
        DynamicKey,
        Level3CKey,
        WallPD,
        MobilePD,
        CSoftware,
        AAKeyDES,
        AAKeyAES
    }
}
