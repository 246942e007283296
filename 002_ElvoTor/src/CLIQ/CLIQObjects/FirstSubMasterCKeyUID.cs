namespace ElvoTor.CLIQ.CLIQObjects
{
    /// <summary>
    /// First UID of the sub-master C-Keys in the master C-Key group; the master C-Keys lie below it.
    /// </summary>
    public static class FirstSubMasterCKeyUID
    {
        /// <summary>
        /// The UID
        /// </summary>
        public const int Value = 32769;
    }
}
