namespace ElvoTor.CLIQApi.Types
{
    /// <summary>
    /// Function code of a CLIQ element.
    /// </summary>
    public enum CLIQAPIFCode
    {
        None,
        Unknown,
        Level3CKey,
        NormalKey,
        DynamicKey,
        NormalLock,
        WallPD,
        MobilePD,
        CSoftware,
        AAKeyAES,
        AAKeyDES
    }
}
