namespace ElvoTor.DataModel.SubModel.Configuration
{
    /// <summary>
    /// How long audit trails, log files and events are kept.
    /// </summary>
    public class ConfigurationRetentionSettings
    {
        /// <summary>
        /// Returns or sets if audit trails are deleted automatically.
        /// </summary>
        public bool AutomaticallyDeleteAudiTrails { get; set; }
        /// <summary>
        /// Returns or sets the days after which the audit trail is reset.
        /// </summary>
        public int DaysToResetAuditTrail { get; set; }
        /// <summary>
        /// Returns or sets if log files are deleted automatically.
        /// </summary>
        public bool AutomaticallyDeleteLogFiles { get; set; }
        /// <summary>
        /// Returns or sets the days after which log files are deleted.
        /// </summary>
        public int DaysToDeleteLogFiles { get; set; }
        /// <summary>
        /// Returns or sets if events are deleted automatically.
        /// </summary>
        public bool AutomaticallyDeleteEvents { get; set; }
        /// <summary>
        /// Returns or sets the days after which events are deleted.
        /// </summary>
        public int DaysToDeleteEvents { get; set; }
    }
}
