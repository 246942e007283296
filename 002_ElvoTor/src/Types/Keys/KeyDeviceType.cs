namespace ElvoTor.Types.Keys
{
    /// <summary>
    /// Kind of electronic key.
    /// </summary>
    public enum KeyDeviceType
    {
        None,
        NormalKey,
        DynamicKey,
        QuartzKey
    }
}
