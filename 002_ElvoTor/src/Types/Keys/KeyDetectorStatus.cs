namespace ElvoTor.Types.Keys
{
    /// <summary>
    /// What the key detector saw on the programming device.
    /// </summary>
    public enum KeyDetectorStatus
    {
        None,
        Checking,
        KeyInserted,
        KeyRemoved,
        KeyChanged,
        KeyNotChanged,
        KeyNotDetected,
        KeyNotValid
    }
}
