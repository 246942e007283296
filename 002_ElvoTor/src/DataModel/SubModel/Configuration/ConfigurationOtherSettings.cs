using ElvoTor.Types.Lockchart;

namespace ElvoTor.DataModel.SubModel.Configuration
{
    /// <summary>
    /// Settings of the application that belong to no other section.
    /// </summary>
    public class ConfigurationOtherSettings
    {
        /// <summary>
        /// Defaults to no COM port and no backup path.
        /// </summary>
        public ConfigurationOtherSettings()
        {
            LastCOMPort = "";
            BackupPath = "";
            LicensedMKS = "";
        }

        /// <summary>
        /// Returns or sets if alternative markings may be edited.
        /// </summary>
        public bool AllowEditingAlternativeMarkings { get; set; }
        /// <summary>
        /// Returns or sets if dynamic key changes must be applied manually.
        /// </summary>
        public bool ForceToApplyDynamicKeyChangesManually { get; set; }
        /// <summary>
        /// Returns or sets if the PD option is shown on start.
        /// </summary>
        public bool ForceToShowPDOptionOnStart { get; set; }
        /// <summary>
        /// Returns or sets the COM port of the local PD last used.
        /// </summary>
        public string LastCOMPort { get; set; }
        /// <summary>
        /// Returns or sets the folder backups are written to.
        /// </summary>
        public string BackupPath { get; set; }
        /// <summary>
        /// Returns or sets the system number the licence was given for.
        /// </summary>
        public string LicensedMKS { get; set; }
        /// <summary>
        /// Returns or sets the custom lock ID of the database licence.
        /// </summary>
        public byte[] DBLicenseCustomLockID { get; set; }
        /// <summary>
        /// Returns or sets the edit mode the lockchart starts in.
        /// </summary>
        public LockchartEditMode DefaultLockchartEditMode { get; set; }
    }
}
