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

        /// <summary>
        /// The key id of the accesses procedures
        /// </summary>
        public const string GetIDKey = "idKey";

        /// <summary>
        /// The key type of the accesses procedures
        /// </summary>
        public const string GetKeyType = "keyType";

        /// <summary>
        /// The index of the first access held, in the accesses procedures
        /// </summary>
        public const string GetAccessFirstIndex = "firstIndex";

        /// <summary>
        /// The accesses held, one byte a side, in the accesses procedures
        /// </summary>
        public const string GetAccessData = "accessesData";
    }
}
