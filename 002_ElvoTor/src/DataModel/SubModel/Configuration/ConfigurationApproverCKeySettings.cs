namespace ElvoTor.DataModel.SubModel.Configuration
{
    /// <summary>
    /// Settings of the approver C-Key.
    /// </summary>
    public class ConfigurationApproverCKeySettings
    {
        /// <summary>
        /// Returns or sets if an approver C-Key is required.
        /// </summary>
        public bool Enabled { get; set; }
    }
}
