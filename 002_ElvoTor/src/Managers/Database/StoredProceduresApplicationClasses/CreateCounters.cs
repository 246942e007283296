namespace ElvoTor.Managers.Database.StoredProceduresApplicationClasses
{
    /// <summary>
    /// The stored procedure that creates the counters record
    /// </summary>
    public static class CreateCounters
    {
        /// <summary>
        /// Its parameter names
        /// </summary>
        public static class SParameters
        {
            public const string SystemCounter = "SystemCounter";
            public const string KeyCounter = "KeyCounter";
        }
    }
}
