using System;

namespace ElvoTor.DataModel.SubModel.Configuration
{
    /// <summary>
    /// Which notifications the application generates.
    /// </summary>
    public class ConfigurationNotificationSettings
    {
        /// <summary>
        /// Returns or sets if overdue keys are notified.
        /// </summary>
        public bool NotifyOverdueKeys { get; set; }
        /// <summary>
        /// Returns or sets if overdue employees are notified.
        /// </summary>
        public bool NotifyOverdueEmployees { get; set; }
        /// <summary>
        /// Returns or sets if overdue visitors are notified.
        /// </summary>
        public bool NotifyOverdueVisitors { get; set; }
        /// <summary>
        /// Returns or sets if backup reminders are notified.
        /// </summary>
        public bool NotifyBackupReminders { get; set; }
        /// <summary>
        /// Returns or sets up to when the backup reminders have been generated.
        /// </summary>
        public DateTime LastBackupRemindersGeneratedDateTime { get; set; }
    }
}
