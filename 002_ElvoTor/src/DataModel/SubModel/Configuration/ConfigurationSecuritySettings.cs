namespace ElvoTor.DataModel.SubModel.Configuration
{
    /// <summary>
    /// Security settings of the session.
    /// </summary>
    public class ConfigurationSecuritySettings
    {
        /// <summary>
        /// Returns or sets if the C-Key PIN is asked again after the idle time.
        /// </summary>
        public bool ForceCKeyPinAfterIdle { get; set; }
        /// <summary>
        /// Returns or sets the idle time after which the C-Key PIN is asked again.
        /// </summary>
        public int IdleTime { get; set; }
    }
}
