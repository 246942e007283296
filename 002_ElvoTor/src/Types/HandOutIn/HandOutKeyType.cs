namespace ElvoTor.Types.HandOutIn
{
    /// <summary>
    /// Kind of key handed out.
    /// </summary>
    public enum HandOutKeyType
    {
        None,
        ElectronicKey,
        MechanicalKey,
        CKey
    }
}
