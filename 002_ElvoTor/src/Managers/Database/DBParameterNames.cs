namespace ElvoTor.Managers.Database
{
    /// <summary>
    /// Names of the stored procedures' parameters
    /// </summary>
    public static class DBParameterNames
    {
        /// <summary>
        /// The system id of the procedures that read by system
        /// </summary>
        public const string GetIDSystem = "idSystem";
    }
}
