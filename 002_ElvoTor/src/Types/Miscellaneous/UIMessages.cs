namespace ElvoTor.Types.Miscellaneous
{
    /// <summary>
    /// Texts that name elements of a migration file in errors and in the business log.
    /// </summary>
    public static class UIMessages
    {
        public const string InvalidRemotePDID = "Invalid remote PD ID";
        public const string WallPD = "Wall PD";
    }
}
