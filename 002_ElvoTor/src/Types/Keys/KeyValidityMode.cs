namespace ElvoTor.Types.Keys
{
    /// <summary>
    /// Validity of a key.
    /// </summary>
    public enum KeyValidityMode
    {
        Always,
        Never,
        FromTo,
        TIME_VALIDITY
    }
}
