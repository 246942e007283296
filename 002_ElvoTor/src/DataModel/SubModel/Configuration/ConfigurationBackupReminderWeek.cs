/*
 * Holds one ConfigurationBackupReminderDay per weekday; the constructor creates seven separate
 * objects, so no two days share state.
 */
using ElvoTor.DataModel.SubModel.Configuration.Sub;

namespace ElvoTor.DataModel.SubModel.Configuration
{
    /// <summary>
    /// The days of the week on which the backup reminder is presented.
    /// </summary>
    public class ConfigurationBackupReminderWeek
    {
        /// <summary>
        /// Every day starts disabled.
        /// </summary>
        public ConfigurationBackupReminderWeek()
        {
            Monday = new ConfigurationBackupReminderDay();
            Tuesday = new ConfigurationBackupReminderDay();
            Wednesday = new ConfigurationBackupReminderDay();
            Thursday = new ConfigurationBackupReminderDay();
            Friday = new ConfigurationBackupReminderDay();
            Saturday = new ConfigurationBackupReminderDay();
            Sunday = new ConfigurationBackupReminderDay();
        }

        /// <summary>
        /// The setters are public, unlike those of KeyStandardSchedule, so a caller can swap in
        /// another day object or null. Reading a member through a day that was set to null throws
        /// NullReferenceException.
        /// </summary>
        public ConfigurationBackupReminderDay Monday { get; set; }
        public ConfigurationBackupReminderDay Tuesday { get; set; }
        public ConfigurationBackupReminderDay Wednesday { get; set; }
        public ConfigurationBackupReminderDay Thursday { get; set; }
        public ConfigurationBackupReminderDay Friday { get; set; }
        public ConfigurationBackupReminderDay Saturday { get; set; }
        public ConfigurationBackupReminderDay Sunday { get; set; }
    }
}
