/*
 * Turns one row of the configuration result set into a Configuration object that groups its
 * settings by area: date and time, company data, notifications, retention, security, remote and
 * backup reminders. Column positions are resolved by name once in GenerateFieldIndexes and kept in
 * public int fields, then Read uses them to fetch typed values for each row. The calls must come
 * in that order: until GenerateFieldIndexes has run, every index holds -1 and Read would ask for
 * column -1. Most columns are copied as they are, byte columns are cast to enums, and the backup
 * reminder schedule is decoded from a byte column.
 */
using ElvoTor.CLIQ.CLIQObjects;
using ElvoTor.DataModel;
using ElvoTor.DataModel.Validators.Utils;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Types.Configuration;
using ElvoTor.Types.Keys;
using ElvoTor.Types.Lockchart;
using ElvoTor.Utils.Configuration;

namespace ElvoTor.Managers.Database.FieldIndexers
{
    /// <summary>
    /// Caches the column positions of a configuration result set so rows can be read by index.
    /// </summary>
    public class ConfigurationFieldIndexer : IDatabaseFieldIndexer
    {
        /// <summary>
        /// Each field holds the position of the column of the same name, or -1 until
        /// GenerateFieldIndexes has stored a value. The fields are public and writable, so whoever
        /// changes one changes what Read fetches.
        /// </summary>
        public int TimeFormat = -1;
        public int DateFormat = -1;
        public int AllowUserToConfigureDST = -1;
        public int HandInDefaultDays = -1;
        public int EmployeeValidityDefaultDays = -1;
        public int DefaultKeyValidityMode = -1;
        public int UseScheduleWhenDefaultKeyValidityAlways = -1;
        /// <summary>
        /// These flat column positions feed the nested result.CompanyData object in Read, one
        /// property per column.
        /// </summary>
        public int CompanyDataName = -1;
        public int CompanyDataAddress = -1;
        public int CompanyDataZipCode = -1;
        public int CompanyDataCity = -1;
        public int CompanyDataProvince = -1;
        public int CompanyDataCountry = -1;
        public int CompanyDataPhone = -1;
        public int CompanyDataEmail = -1;
        public int CompanyDataLogo = -1;
        public int CKeyApproverEnabled = -1;
        public int NotifyOverdueKeys = -1;
        public int NotifyOverdueEmployees = -1;
        public int NotifyOverdueVisitors = -1;
        public int NotifyBackupReminders = -1;
        public int LastBackupRemindersGeneratedDateTime = -1;
        public int AllowEditingAlternativeMarkings = -1;
        public int ForceToApplyDynamicKeyChangesManually = -1;
        public int ForceToShowPDOptionOnStart = -1;
        public int BackupPath = -1;
        public int LastCOMPort = -1;
        public int LicensedMKS = -1;
        public int DefaultLockchartEditMode = -1;
        public int AutomaticallyDeleteAudiTrails = -1;
        public int DaysToResetAuditTrail = -1;
        public int AutomaticallyDeleteLogFiles = -1;
        public int DaysToDeleteLogFiles = -1;
        public int AutomaticallyDeleteEvents = -1;
        public int DaysToDeleteEvents = -1;
        public int ForceCKeyPinAfterIdle = -1;
        public int IdleTime = -1;
        public int EnableOfflineSettings = -1;
        public int HeartbeatTime = -1;
        public int OfflineRevalidationPeriod = -1;
        public int OfflineRevalidationsPerKey = -1;
        /// <summary>
        /// This one column holds raw bytes that Read decodes into the whole backup reminder week,
        /// not a single value.
        /// </summary>
        public int BackupRemindersScheduleData = -1;

        /// <summary>
        /// Nothing is resolved here, so a new instance reports IsInitialized as false until
        /// GenerateFieldIndexes runs.
        /// </summary>
        public ConfigurationFieldIndexer() { }

        /// <summary>
        /// Only TimeFormat is tested, so this turns true as soon as GenerateFieldIndexes stores
        /// anything other than -1 for that one column; the other indexes are not checked.
        /// </summary>
        public bool IsInitialized
        {
            get
            {
                return this.TimeFormat != -1;
            }
        }

        /// <summary>
        /// Looks each column up by name and overwrites every cached index, so calling it again on a
        /// result set with a different column order realigns the whole indexer. The strings passed
        /// to GetFieldIndex must match the column names exactly, and each one here matches its
        /// field name.
        /// </summary>
        public void GenerateFieldIndexes(IDatabaseRows rows)
        {
            this.TimeFormat = rows.GetFieldIndex("TimeFormat");
            this.DateFormat = rows.GetFieldIndex("DateFormat");
            this.AllowUserToConfigureDST = rows.GetFieldIndex("AllowUserToConfigureDST");
            this.HandInDefaultDays = rows.GetFieldIndex("HandInDefaultDays");
            this.EmployeeValidityDefaultDays = rows.GetFieldIndex("EmployeeValidityDefaultDays");
            this.DefaultKeyValidityMode = rows.GetFieldIndex("DefaultKeyValidityMode");
            this.UseScheduleWhenDefaultKeyValidityAlways = rows.GetFieldIndex("UseScheduleWhenDefaultKeyValidityAlways");
            this.CompanyDataName = rows.GetFieldIndex("CompanyDataName");
            this.CompanyDataAddress = rows.GetFieldIndex("CompanyDataAddress");
            this.CompanyDataZipCode = rows.GetFieldIndex("CompanyDataZipCode");
            this.CompanyDataCity = rows.GetFieldIndex("CompanyDataCity");
            this.CompanyDataProvince = rows.GetFieldIndex("CompanyDataProvince");
            this.CompanyDataCountry = rows.GetFieldIndex("CompanyDataCountry");
            this.CompanyDataPhone = rows.GetFieldIndex("CompanyDataPhone");
            this.CompanyDataEmail = rows.GetFieldIndex("CompanyDataEmail");
            this.CompanyDataLogo = rows.GetFieldIndex("CompanyDataLogo");
            this.CKeyApproverEnabled = rows.GetFieldIndex("CKeyApproverEnabled");
            this.NotifyOverdueKeys = rows.GetFieldIndex("NotifyOverdueKeys");
            this.NotifyOverdueEmployees = rows.GetFieldIndex("NotifyOverdueEmployees");
            this.NotifyOverdueVisitors = rows.GetFieldIndex("NotifyOverdueVisitors");
            this.NotifyBackupReminders = rows.GetFieldIndex("NotifyBackupReminders");
            // The stored index is later read with GetDateTime, so this column is expected to hold
            // a date and time value.
            this.LastBackupRemindersGeneratedDateTime = rows.GetFieldIndex("LastBackupRemindersGeneratedDateTime");
            this.AllowEditingAlternativeMarkings = rows.GetFieldIndex("AllowEditingAlternativeMarkings");
            this.ForceToApplyDynamicKeyChangesManually = rows.GetFieldIndex("ForceToApplyDynamicKeyChangesManually");
            this.ForceToShowPDOptionOnStart = rows.GetFieldIndex("ForceToShowPDOptionOnStart");
            this.BackupPath = rows.GetFieldIndex("BackupPath");
            this.LastCOMPort = rows.GetFieldIndex("LastCOMPort");
            this.LicensedMKS = rows.GetFieldIndex("LicensedMKS");
            this.DefaultLockchartEditMode = rows.GetFieldIndex("DefaultLockchartEditMode");
            // The lookup string is spelled the same as the field and the Retention property, so
            // renaming one of them alone would break the link between column and property.
            this.AutomaticallyDeleteAudiTrails = rows.GetFieldIndex("AutomaticallyDeleteAudiTrails");
            this.DaysToResetAuditTrail = rows.GetFieldIndex("DaysToResetAuditTrail");
            this.AutomaticallyDeleteLogFiles = rows.GetFieldIndex("AutomaticallyDeleteLogFiles");
            this.DaysToDeleteLogFiles = rows.GetFieldIndex("DaysToDeleteLogFiles");
            this.AutomaticallyDeleteEvents = rows.GetFieldIndex("AutomaticallyDeleteEvents");
            this.DaysToDeleteEvents = rows.GetFieldIndex("DaysToDeleteEvents");
            this.ForceCKeyPinAfterIdle = rows.GetFieldIndex("ForceCKeyPinAfterIdle");
            this.IdleTime = rows.GetFieldIndex("IdleTime");
            this.EnableOfflineSettings = rows.GetFieldIndex("EnableOfflineSettings");
            this.HeartbeatTime = rows.GetFieldIndex("HeartbeatTime");
            this.OfflineRevalidationPeriod = rows.GetFieldIndex("OfflineRevalidationPeriod");
            this.OfflineRevalidationsPerKey = rows.GetFieldIndex("OfflineRevalidationsPerKey");
            // This is the last column looked up; a column added to the schema needs both a field
            // above and a line here before Read can use it.
            this.BackupRemindersScheduleData = rows.GetFieldIndex("BackupRemindersScheduleData");
        }

        /// <summary>
        /// Requires GenerateFieldIndexes to have run on a result set with the same columns.
        /// </summary>
        public Configuration Read(IDatabaseRows rows)
        {
            // The scope object is created before any property is set and is disposed when the
            // block exits, whether by the return or by an exception from one of the getters.
            using (new ValidationsIgnorer())
            {
                // A new Configuration is built on every call, so results from earlier rows are
                // never changed by later reads.
                Configuration result = new Configuration();
                // The byte is cast straight to the enum; a C# cast does not check the value, so a
                // byte with no matching member yields an undefined enum value instead of an error.
                result.DateTimeSettings.TimeFormat = (TimeFormatSetting)rows.GetByte(this.TimeFormat);
                result.DateTimeSettings.DateFormat = (DateFormatSetting)rows.GetByte(this.DateFormat);
                result.DateTimeSettings.AllowUserToConfigureDST = rows.GetBoolean(this.AllowUserToConfigureDST);
                result.DateTimeSettings.HandInDefaultDays = rows.GetInteger(this.HandInDefaultDays);
                result.DateTimeSettings.EmployeeValidityDefaultDays = rows.GetInteger(this.EmployeeValidityDefaultDays);
                // DefaultKeyValidityMode comes from a byte column and is cast the same way, with
                // no range check.
                result.DateTimeSettings.DefaultKeyValidityMode = (KeyValidityMode)rows.GetByte(this.DefaultKeyValidityMode);
                result.DateTimeSettings.UseScheduleWhenDefaultKeyValidityAlways = rows.GetBoolean(this.UseScheduleWhenDefaultKeyValidityAlways);
                result.CompanyData.Name = rows.GetString(this.CompanyDataName);
                result.CompanyData.Address = rows.GetString(this.CompanyDataAddress);
                result.CompanyData.ZipCode = rows.GetString(this.CompanyDataZipCode);
                result.CompanyData.City = rows.GetString(this.CompanyDataCity);
                result.CompanyData.Province = rows.GetString(this.CompanyDataProvince);
                result.CompanyData.Country = rows.GetString(this.CompanyDataCountry);
                result.CompanyData.Phone = rows.GetString(this.CompanyDataPhone);
                result.CompanyData.Email = rows.GetString(this.CompanyDataEmail);
                // The logo comes back as the column's raw bytes and is stored without any
                // decoding.
                result.CompanyData.Logo = rows.GetBytes(this.CompanyDataLogo);
                result.CKeyApprover.Enabled = rows.GetBoolean(this.CKeyApproverEnabled);
                result.Notifications.NotifyOverdueKeys = rows.GetBoolean(this.NotifyOverdueKeys);
                result.Notifications.NotifyOverdueEmployees = rows.GetBoolean(this.NotifyOverdueEmployees);
                result.Notifications.NotifyOverdueVisitors = rows.GetBoolean(this.NotifyOverdueVisitors);
                result.Notifications.NotifyBackupReminders = rows.GetBoolean(this.NotifyBackupReminders);
                // Timestamp of the last backup reminder generation, read as a date and time from
                // its own column.
                result.Notifications.LastBackupRemindersGeneratedDateTime = rows.GetDateTime(this.LastBackupRemindersGeneratedDateTime);
                result.Other.AllowEditingAlternativeMarkings = rows.GetBoolean(this.AllowEditingAlternativeMarkings);
                result.Other.ForceToApplyDynamicKeyChangesManually = rows.GetBoolean(this.ForceToApplyDynamicKeyChangesManually);
                result.Other.ForceToShowPDOptionOnStart = rows.GetBoolean(this.ForceToShowPDOptionOnStart);
                result.Other.BackupPath = rows.GetString(this.BackupPath);
                result.Other.LastCOMPort = rows.GetString(this.LastCOMPort);
                result.Other.LicensedMKS = rows.GetString(this.LicensedMKS);
                // The lockchart edit mode is another byte cast to an enum, with the same lack of
                // range checking.
                result.Other.DefaultLockchartEditMode = (LockchartEditMode)rows.GetByte(this.DefaultLockchartEditMode);
                result.Retention.AutomaticallyDeleteAudiTrails = rows.GetBoolean(this.AutomaticallyDeleteAudiTrails);
                result.Retention.DaysToResetAuditTrail = rows.GetInteger(this.DaysToResetAuditTrail);
                result.Retention.AutomaticallyDeleteLogFiles = rows.GetBoolean(this.AutomaticallyDeleteLogFiles);
                result.Retention.DaysToDeleteLogFiles = rows.GetInteger(this.DaysToDeleteLogFiles);
                result.Retention.AutomaticallyDeleteEvents = rows.GetBoolean(this.AutomaticallyDeleteEvents);
                result.Retention.DaysToDeleteEvents = rows.GetInteger(this.DaysToDeleteEvents);
                // The security pair is read as a flag plus an integer idle time; Read applies no
                // dependency between them.
                result.Security.ForceCKeyPinAfterIdle = rows.GetBoolean(this.ForceCKeyPinAfterIdle);
                result.Security.IdleTime = rows.GetInteger(this.IdleTime);
                // The four remote settings are read independently; Read enforces no relation
                // between the flag and the timing values.
                result.Remote.EnableOfflineSettings = rows.GetBoolean(this.EnableOfflineSettings);
                result.Remote.HeartbeatTime = rows.GetInteger(this.HeartbeatTime);
                result.Remote.OfflineRevalidationPeriod = rows.GetInteger(this.OfflineRevalidationPeriod);
                result.Remote.OfflineRevalidationsPerKey = rows.GetInteger(this.OfflineRevalidationsPerKey);
                // A new BackupReminderUtils is created per call to convert the schedule bytes into
                // the BackupReminders week; the conversion runs inside the scope above, like the
                // other assignments.
                result.BackupReminders = new BackupReminderUtils().BytesToConfigurationBackupReminderWeek(rows.GetBytes(this.BackupRemindersScheduleData));

                // The return happens inside the using block, so the scope is disposed only after
                // the finished object has been produced.
                return result;
            }
        }
    }
}
