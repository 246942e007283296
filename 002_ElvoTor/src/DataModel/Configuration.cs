/*
 * Groups configuration into one sub-settings object per area, and the constructor creates every
 * one of them so each section exists from the start. Most sections are exposed read-only and are
 * changed by editing the returned object in place. Only AACode and BackupReminders can be replaced
 * as a whole.
 */
using ElvoTor.CLIQ.CLIQObjects;
using ElvoTor.DataModel.SubModel.Configuration;
using ElvoTor.Types.CLIQ;

namespace ElvoTor.DataModel
{
    public class Configuration
    {
        public Configuration()
        {
            // Creating every section here lets callers read a section's members without null
            // checks; only the two setters can later store null.
            this.ufAACode = new AACode();
            this.ufDateTimeSettings = new ConfigurationDateTimeSettings();
            this.ufCompanyData = new ConfigurationCompanyData();
            this.ufApproverCKeySettings = new ConfigurationApproverCKeySettings();
            this.ufNotificationSettings = new ConfigurationNotificationSettings();
            this.ufOtherSettings = new ConfigurationOtherSettings();
            this.ufRetentionSettings = new ConfigurationRetentionSettings();
            this.ufBackupReminderWeek = new ConfigurationBackupReminderWeek();
            this.ufSecuritySettings = new ConfigurationSecuritySettings();
            this.ufRemoteSettings = new ConfigurationRemoteSettings();
        }

        public AACode AACode
        {
            get { return this.ufAACode; }
            set
            {
                // Unlike CKey, this class raises no change report, so the guard only skips a
                // redundant store when the value is equal by ==.
                if (this.ufAACode == value)
                {
                    return;
                }
                this.ufAACode = value;
            }
        }

        public ConfigurationDateTimeSettings DateTimeSettings { get { return this.ufDateTimeSettings; } }
        public ConfigurationCompanyData CompanyData { get { return this.ufCompanyData; } }
        public ConfigurationApproverCKeySettings CKeyApprover { get { return this.ufApproverCKeySettings; } }
        public ConfigurationNotificationSettings Notifications { get { return this.ufNotificationSettings; } }
        public ConfigurationOtherSettings Other { get { return this.ufOtherSettings; } }
        public ConfigurationRetentionSettings Retention { get { return this.ufRetentionSettings; } }

        public ConfigurationBackupReminderWeek BackupReminders
        {
            get { return this.ufBackupReminderWeek; }
            set
            {
                // BackupReminders is replaced without an equality check, so a caller can swap in a
                // new week object. A reference held to the previous object is then no longer part
                // of this configuration.
                this.ufBackupReminderWeek = value;
            }
        }

        public ConfigurationSecuritySettings Security { get { return this.ufSecuritySettings; } }
        public ConfigurationRemoteSettings Remote { get { return this.ufRemoteSettings; } }

        private AACode ufAACode;
        private ConfigurationDateTimeSettings ufDateTimeSettings;
        private ConfigurationCompanyData ufCompanyData;
        private ConfigurationApproverCKeySettings ufApproverCKeySettings;
        private ConfigurationNotificationSettings ufNotificationSettings;
        private ConfigurationOtherSettings ufOtherSettings;
        private ConfigurationBackupReminderWeek ufBackupReminderWeek;
        private ConfigurationRetentionSettings ufRetentionSettings;
        private ConfigurationSecuritySettings ufSecuritySettings;
        private ConfigurationRemoteSettings ufRemoteSettings;
    }
}
