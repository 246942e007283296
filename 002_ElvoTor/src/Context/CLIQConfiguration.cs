namespace ElvoTor.Context
{
    /// <summary>
    /// Fixed settings of the program.
    /// </summary>
    public static class CLIQConfiguration
    {
        /// <summary>
        /// Put in front of the counter value in the numbers given to new visitors.
        /// </summary>
        public const string VisitorsDefaultNumberSuffix = "V";
    }
}
