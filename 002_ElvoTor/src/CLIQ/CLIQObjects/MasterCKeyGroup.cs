namespace ElvoTor.CLIQ.CLIQObjects
{
    /// <summary>
    /// CLIQ group of the master and sub-master C-Keys (Level3CKey group 1).
    /// </summary>
    public static class MasterCKeyGroup
    {
        /// <summary>
        /// The group number
        /// </summary>
        public const int Value = 1;
    }
}
