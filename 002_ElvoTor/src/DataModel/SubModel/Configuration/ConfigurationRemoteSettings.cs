namespace ElvoTor.DataModel.SubModel.Configuration
{
    /// <summary>
    /// Settings of the remote programming through the controller.
    /// </summary>
    public class ConfigurationRemoteSettings
    {
        /// <summary>
        /// Returns or sets if the offline settings are sent to the controller.
        /// </summary>
        public bool EnableOfflineSettings { get; set; }
        /// <summary>
        /// Returns or sets the offline revalidation period.
        /// </summary>
        public int OfflineRevalidationPeriod { get; set; }
        /// <summary>
        /// Returns or sets how many offline revalidations a key gets.
        /// </summary>
        public int OfflineRevalidationsPerKey { get; set; }
        /// <summary>
        /// Returns or sets the heartbeat time of the controller.
        /// </summary>
        public int HeartbeatTime { get; set; }
    }
}
