/*
 * Carries the application configuration in and out of a backup as flat fields. GetData reads the
 * live settings through ConfigurationTransceiver and copies them into the properties, turning
 * enums into bytes, binary data into hexadecimal text and the last reminder time into an
 * invariant-culture string. SaveData reverses each of those conversions into a fresh
 * ElvoTor.DataModel.Configuration and passes it to ConfigurationTransceiver.CreateConfiguration.
 * SaveDemoData builds the same object, adds fixed remote settings and passes it to
 * ConfigurationService.UpdateConfiguration. The constructor fills in defaults, so a section that
 * is never read from the live configuration still has values, though its timestamp text stays
 * empty.
 */
namespace ElvoTor.FileFormats.Backup.DataParts.Sections;

using ElvoTor.FileFormats.Backup.DataParts.Base;
using ElvoTor.Managers.Locations.Interfaces;
using ElvoTor.Utils.Configuration;
using ElvoTor.Utils.DependencyInjection;
using System;
using System.Globalization;
using CliqAAC = ElvoTor.CLIQ.CLIQObjects.AACode;

/// <summary>
/// Every property is a plain pass-through to its backing field with no checks, so whatever a caller
/// or a restored backup puts in reaches SaveData unchanged.
/// </summary>
public class MBSectionConfiguration : MBDataPart
{
    private byte _AACode;
    private byte _timeFormat;
    private byte _dateFormat;
    private bool _allowUserConfigureDST;

    private string _companyDataName;
    private string _companyDataAddress;
    private string _companyDataZipCode;
    private string _companyDataCity;
    private string _companyDataProvince;
    private string _companyDataCountry;
    private string _companyDataPhone;
    private string _companyDataEmail;
    private string _companyDataLogo;

    private bool _enableApproverCKey;

    private bool _notifyOverdueKeys;
    private bool _notifyOverdueEmployees;
    private bool _notifyOverdueVisitors;

    private bool _allowEditingAltMarkings;

    private int _handInDefaultPeriod;
    private int _employeeValidityDefaultPeriod;
    private bool _forceToApplyDynamicKeyChangesManually;

    private bool _notifyBackupReminder;
    /// <summary>
    /// Holds the weekly backup reminder schedule as hexadecimal text of the bytes produced by
    /// BackupReminderUtils; SaveData decodes it back through the same utility.
    /// </summary>
    private string _backupRemindersScheduleData;
    /// <summary>
    /// Stored as text in DateFormatter.CreationDateTimeFormat with the invariant culture; SaveData
    /// and SaveDemoData parse it with ParseExact and the same format, so any other layout,
    /// including the empty default, makes them throw FormatException.
    /// </summary>
    private string _lastBackupRemindersGeneratedDateTime;

    private bool _automaticallyDeleteAuditTrails;
    private int _daysToResetAuditTrail;

    /// <summary>
    /// Backing field of ForceCKeyPinAfterIdle, and _AASecurityTime below backs CKeyPinIdleTime; the
    /// field names differ from the property names.
    /// </summary>
    private bool _AASecurity;
    private int _AASecurityTime;

    private bool _automaticallyDeleteLogFiles;
    private int _daysToDeleteLogFiles;

    private int _daysToDeleteEvents;
    private bool _automaticallyDeleteEvents;

    /// <summary>
    /// Holds a KeyValidityMode value cast to byte.
    /// </summary>
    private byte _defaultKeyValidityMode;
    private bool _useScheduleWhenDefaultKeyValidityAlways;

    private string _backupPath;

    /// <summary>
    /// Sets defaults through the properties. Most are false, zero or empty, but the PIN-after-idle
    /// check starts on with an idle time of 30, log and event deletion start at 90 days while
    /// switched off, and key validity starts at KeyValidityMode.Always.
    /// </summary>
    public MBSectionConfiguration()
    {
        AACode = 0;
        TimeFormat = 0;
        DateFormat = 0;
        AllowUserConfigureDST = false;

        CompanyDataName = "";
        CompanyDataAddress = "";
        CompanyDataZipCode = "";
        CompanyDataCity = "";
        CompanyDataProvince = "";
        CompanyDataCountry = "";
        CompanyDataPhone = "";
        CompanyDataEmail = "";
        CompanyDataLogo = "";

        EnableApproverCKey = false;

        NotifyOverdueKeys = false;
        NotifyOverdueEmployees = false;
        NotifyOverdueVisitors = false;

        AllowEditingAltMarkings = false;

        ForceToApplyDynamicKeyChangesManually = false;

        NotifyBackupReminder = false;
        BackupRemindersScheduleData = "";
        LastBackupRemindersGeneratedDateTime = "";

        AutomaticallyDeleteAuditTrails = false;
        DaysToResetAuditTrail = 0;

        HandInDefaultPeriod = 0;
        EmployeeValidityDefaultPeriod = 0;

        ForceCKeyPinAfterIdle = true;
        CKeyPinIdleTime = 30;

        DaysToDeleteLogFiles = 90;
        AutomaticallyDeleteLogFiles = false;

        DaysToDeleteEvents = 90;
        AutomaticallyDeleteEvents = false;



        DefaultKeyValidityMode = (byte)ElvoTor.Types.Keys.KeyValidityMode.Always;
        UseScheduleWhenDefaultKeyValidityAlways = false;

        // Resolves ILocationManager through the service locator during construction, so
        // ServiceLocator.Current must have that service registered before any instance is created.
        BackupPath = ServiceLocator.Current.GetService<ILocationManager>().GetMyDocumentsLocation();

    }

    public byte AACode { get => this._AACode; set => this._AACode = value; }

    public byte TimeFormat { get => this._timeFormat; set => this._timeFormat = value; }
    public byte DateFormat { get => this._dateFormat; set => this._dateFormat = value; }
    public bool AllowUserConfigureDST { get => this._allowUserConfigureDST; set => this._allowUserConfigureDST = value; }

    public string CompanyDataName { get => this._companyDataName; set => this._companyDataName = value; }
    public string CompanyDataAddress { get => this._companyDataAddress; set => this._companyDataAddress = value; }
    public string CompanyDataZipCode { get => _companyDataZipCode; set => this._companyDataZipCode = value; }
    public string CompanyDataCity { get => this._companyDataCity; set => this._companyDataCity = value; }
    public string CompanyDataProvince { get => this._companyDataProvince; set => this._companyDataProvince = value; }
    public string CompanyDataCountry { get => this._companyDataCountry; set => this._companyDataCountry = value; }
    public string CompanyDataPhone { get => this._companyDataPhone; set => this._companyDataPhone = value; }
    public string CompanyDataEmail { get => this._companyDataEmail; set => this._companyDataEmail = value; }
    public string CompanyDataLogo { get => this._companyDataLogo; set => this._companyDataLogo = value; }

    public bool EnableApproverCKey { get => this._enableApproverCKey; set => this._enableApproverCKey = value; }

    public bool NotifyOverdueKeys { get => this._notifyOverdueKeys; set => this._notifyOverdueKeys = value; }
    public bool NotifyOverdueEmployees { get => this._notifyOverdueEmployees; set => this._notifyOverdueEmployees = value; }
    public bool NotifyOverdueVisitors { get => this._notifyOverdueVisitors; set => this._notifyOverdueVisitors = value; }

    public bool AllowEditingAltMarkings { get => this._allowEditingAltMarkings; set => this._allowEditingAltMarkings = value; }

    public int HandInDefaultPeriod { get => this._handInDefaultPeriod; set => this._handInDefaultPeriod = value; }
    public int EmployeeValidityDefaultPeriod { get => this._employeeValidityDefaultPeriod; set => this._employeeValidityDefaultPeriod = value; }
    public bool ForceToApplyDynamicKeyChangesManually { get => this._forceToApplyDynamicKeyChangesManually; set => this._forceToApplyDynamicKeyChangesManually = value; }

    public bool NotifyBackupReminder { get => this._notifyBackupReminder; set => this._notifyBackupReminder = value; }
    public string BackupRemindersScheduleData { get => this._backupRemindersScheduleData; set => this._backupRemindersScheduleData = value; }
    public string LastBackupRemindersGeneratedDateTime { get => this._lastBackupRemindersGeneratedDateTime; set => this._lastBackupRemindersGeneratedDateTime = value; }

    public bool AutomaticallyDeleteAuditTrails { get => this._automaticallyDeleteAuditTrails; set => this._automaticallyDeleteAuditTrails = value; }
    public int DaysToResetAuditTrail { get => this._daysToResetAuditTrail; set => this._daysToResetAuditTrail = value; }
    /// <summary>
    /// These two properties read and write _AASecurity and _AASecurityTime.
    /// </summary>
    public bool ForceCKeyPinAfterIdle { get => this._AASecurity; set => this._AASecurity = value; }
    public int CKeyPinIdleTime { get => this._AASecurityTime; set => this._AASecurityTime = value; }
    public bool AutomaticallyDeleteLogFiles { get => this._automaticallyDeleteLogFiles; set => this._automaticallyDeleteLogFiles = value; }
    public int DaysToDeleteLogFiles { get => this._daysToDeleteLogFiles; set => this._daysToDeleteLogFiles = value; }
    public int DaysToDeleteEvents { get => this._daysToDeleteEvents; set => this._daysToDeleteEvents = value; }
    public bool AutomaticallyDeleteEvents { get => this._automaticallyDeleteEvents; set => this._automaticallyDeleteEvents = value; }

    public byte DefaultKeyValidityMode { get => this._defaultKeyValidityMode; set => this._defaultKeyValidityMode = value; }
    public bool UseScheduleWhenDefaultKeyValidityAlways { get => this._useScheduleWhenDefaultKeyValidityAlways; set => this._useScheduleWhenDefaultKeyValidityAlways = value; }

    public string BackupPath { get => this._backupPath; set => this._backupPath = value; }

    /// <summary>
    /// Fills every property from the configuration returned by
    /// ConfigurationTransceiver.GetConfiguration, overwriting the constructor defaults; the context
    /// argument is not read here.
    /// </summary>
    public void GetData(MBContext context)
    {
        var configuration = ConfigurationTransceiver.GetConfiguration();

        // AACode.Value is narrowed to a byte here and turned back with CliqAAC.FromByte in
        // SaveData.
        AACode = (byte)configuration.AACode.Value;

        // Enum settings are stored as their numeric values cast to byte; SaveData casts them back
        // to the enum types.
        TimeFormat = (byte)configuration.DateTimeSettings.TimeFormat;
        DateFormat = (byte)configuration.DateTimeSettings.DateFormat;
        AllowUserConfigureDST = configuration.DateTimeSettings.AllowUserToConfigureDST;

        CompanyDataName = configuration.CompanyData.Name;
        CompanyDataAddress = configuration.CompanyData.Address;
        CompanyDataZipCode = configuration.CompanyData.ZipCode;
        CompanyDataCity = configuration.CompanyData.City;
        CompanyDataProvince = configuration.CompanyData.Province;
        CompanyDataCountry = configuration.CompanyData.Country;
        CompanyDataPhone = configuration.CompanyData.Phone;
        CompanyDataEmail = configuration.CompanyData.Email;

        // A missing logo is encoded from an empty array instead of null, so the hex conversion
        // never receives null.
        if (configuration.CompanyData.Logo != null)
        {
            CompanyDataLogo = HexadecimalUtils.ByteArrayToHexadecimal(configuration.CompanyData.Logo);
        }
        else
        {
            CompanyDataLogo = HexadecimalUtils.ByteArrayToHexadecimal(new byte[0]);
        }

        EnableApproverCKey = configuration.CKeyApprover.Enabled;

        NotifyOverdueKeys = configuration.Notifications.NotifyOverdueKeys;
        NotifyOverdueEmployees = configuration.Notifications.NotifyOverdueEmployees;
        NotifyOverdueVisitors = configuration.Notifications.NotifyOverdueVisitors;

        // The default hand-in and employee validity periods come from the date-time settings,
        // where they are kept as day counts.
        HandInDefaultPeriod = configuration.DateTimeSettings.HandInDefaultDays;
        EmployeeValidityDefaultPeriod = configuration.DateTimeSettings.EmployeeValidityDefaultDays;

        AllowEditingAltMarkings = configuration.Other.AllowEditingAlternativeMarkings;

        HandInDefaultPeriod = configuration.DateTimeSettings.HandInDefaultDays;
        EmployeeValidityDefaultPeriod = configuration.DateTimeSettings.EmployeeValidityDefaultDays;

        ForceToApplyDynamicKeyChangesManually = configuration.Other.ForceToApplyDynamicKeyChangesManually;

        NotifyBackupReminder = configuration.Notifications.NotifyBackupReminders;
        // The reminder week is serialized to bytes by BackupReminderUtils and then to hex text;
        // SaveData undoes both steps in reverse order.
        BackupRemindersScheduleData = HexadecimalUtils.ByteArrayToHexadecimal(new BackupReminderUtils().ConfigurationBackupReminderWeekToBytes(configuration.BackupReminders));
        // Formatted with the invariant culture so the text does not depend on the machine's
        // regional settings, which lets ParseExact in SaveData read it back with the same format
        // string.
        LastBackupRemindersGeneratedDateTime = configuration.Notifications.LastBackupRemindersGeneratedDateTime.ToString(ElvoTor.DataModel.DateFormatter.CreationDateTimeFormat, CultureInfo.InvariantCulture);

        // Audit-trail, log and event retention each pair an on/off switch with a day count; the
        // count is copied whatever the switch says.
        AutomaticallyDeleteAuditTrails = configuration.Retention.AutomaticallyDeleteAudiTrails;
        DaysToResetAuditTrail = configuration.Retention.DaysToResetAuditTrail;

        ForceCKeyPinAfterIdle = configuration.Security.ForceCKeyPinAfterIdle;
        CKeyPinIdleTime = configuration.Security.IdleTime;

        AutomaticallyDeleteLogFiles = configuration.Retention.AutomaticallyDeleteLogFiles;
        DaysToDeleteLogFiles = configuration.Retention.DaysToDeleteLogFiles;

        AutomaticallyDeleteEvents = configuration.Retention.AutomaticallyDeleteEvents;
        DaysToDeleteEvents = configuration.Retention.DaysToDeleteEvents;

        DefaultKeyValidityMode = (byte)configuration.DateTimeSettings.DefaultKeyValidityMode;
        UseScheduleWhenDefaultKeyValidityAlways = configuration.DateTimeSettings.UseScheduleWhenDefaultKeyValidityAlways;

        // The backup path read from the live settings replaces the My Documents default set in the
        // constructor.
        BackupPath = configuration.Other.BackupPath;

    }

    /// <summary>
    /// Builds a new configuration object from the properties and hands it to
    /// ConfigurationTransceiver.CreateConfiguration. Each conversion is the counterpart of one in
    /// GetData, except that a logo shorter than 100 bytes comes back as null.
    /// </summary>
    public void SaveData(MBContext context)
    {
        // Starts from a fresh Configuration rather than the live one, so any setting not copied
        // below keeps whatever the Configuration constructor gives it.
        var configuration = new ElvoTor.DataModel.Configuration();

        configuration.AACode = CliqAAC.FromByte(AACode);

        // BackupRemindersScheduleData is decoded from hex to bytes first, then those bytes are
        // turned into the reminder week.
        configuration.BackupReminders = new BackupReminderUtils().BytesToConfigurationBackupReminderWeek(HexadecimalUtils.HexadecimalToByteArray(BackupRemindersScheduleData));

        // These casts perform no range check: a byte that matches no member of the enum still
        // converts and is stored as that number.
        configuration.DateTimeSettings.TimeFormat = (ElvoTor.Types.Configuration.TimeFormatSetting)TimeFormat;
        configuration.DateTimeSettings.DateFormat = (ElvoTor.Types.Configuration.DateFormatSetting)DateFormat;
        configuration.DateTimeSettings.AllowUserToConfigureDST = AllowUserConfigureDST;
        configuration.DateTimeSettings.HandInDefaultDays = HandInDefaultPeriod;
        configuration.DateTimeSettings.EmployeeValidityDefaultDays = EmployeeValidityDefaultPeriod;

        configuration.CompanyData.Name = CompanyDataName;
        configuration.CompanyData.Address = CompanyDataAddress;
        configuration.CompanyData.ZipCode = CompanyDataZipCode;
        configuration.CompanyData.City = CompanyDataCity;
        configuration.CompanyData.Province = CompanyDataProvince;
        configuration.CompanyData.Country = CompanyDataCountry;
        configuration.CompanyData.Phone = CompanyDataPhone;
        configuration.CompanyData.Email = CompanyDataEmail;

        // An empty string leaves the Logo value of the new Configuration in place; any other text
        // is decoded from hex into bytes.
        if (CompanyDataLogo != "")
        {
            configuration.CompanyData.Logo = HexadecimalUtils.HexadecimalToByteArray(CompanyDataLogo);
        }
        // Decoded logos under 100 bytes are replaced with null; for example a 60-byte array is
        // dropped while a 100-byte array is kept. Logo is read here, so this step needs it to be
        // non-null at this point.
        if (configuration.CompanyData.Logo.Length < 100)
        {
            configuration.CompanyData.Logo = null;
        }

        configuration.Notifications.NotifyOverdueKeys = NotifyOverdueKeys;
        configuration.Notifications.NotifyOverdueEmployees = NotifyOverdueEmployees;
        configuration.Notifications.NotifyOverdueVisitors = NotifyOverdueVisitors;
        configuration.Notifications.NotifyBackupReminders = NotifyBackupReminder;
        // ParseExact demands the exact CreationDateTimeFormat layout under the invariant culture;
        // text written by GetData matches, while the constructor's empty default throws
        // FormatException.
        configuration.Notifications.LastBackupRemindersGeneratedDateTime = DateTime.ParseExact(LastBackupRemindersGeneratedDateTime, ElvoTor.DataModel.DateFormatter.CreationDateTimeFormat, CultureInfo.InvariantCulture);

        configuration.CKeyApprover.Enabled = EnableApproverCKey;

        configuration.Other.AllowEditingAlternativeMarkings = AllowEditingAltMarkings;
        configuration.Other.ForceToApplyDynamicKeyChangesManually = ForceToApplyDynamicKeyChangesManually;

        configuration.Retention.AutomaticallyDeleteAudiTrails = AutomaticallyDeleteAuditTrails;
        configuration.Retention.DaysToResetAuditTrail = DaysToResetAuditTrail;

        configuration.Security.ForceCKeyPinAfterIdle = ForceCKeyPinAfterIdle;
        configuration.Security.IdleTime = CKeyPinIdleTime;

        configuration.Retention.AutomaticallyDeleteLogFiles = AutomaticallyDeleteLogFiles;
        configuration.Retention.DaysToDeleteLogFiles = DaysToDeleteLogFiles;

        configuration.Retention.AutomaticallyDeleteEvents = AutomaticallyDeleteEvents;
        configuration.Retention.DaysToDeleteEvents = DaysToDeleteEvents;

        // Uses the same unchecked cast back from byte as the other enum settings.
        configuration.DateTimeSettings.DefaultKeyValidityMode = (ElvoTor.Types.Keys.KeyValidityMode) DefaultKeyValidityMode;
        configuration.DateTimeSettings.UseScheduleWhenDefaultKeyValidityAlways = UseScheduleWhenDefaultKeyValidityAlways;

        configuration.Other.BackupPath = BackupPath;

        // The object is handed on only after every field is set, so a FormatException or a failed
        // conversion above stops the save before anything is passed along.
        ConfigurationTransceiver.CreateConfiguration(configuration);
    }

    /// <summary>
    /// Builds the configuration the same way as SaveData, but sets fixed Remote values, leaves
    /// Other.BackupPath at the Configuration default and sends the result to
    /// ConfigurationService.UpdateConfiguration instead of
    /// ConfigurationTransceiver.CreateConfiguration.
    /// </summary>
    public void SaveDemoData(MBContext context)
    {
        var configuration = new ElvoTor.DataModel.Configuration();

        configuration.AACode = CliqAAC.FromByte(AACode);

        configuration.BackupReminders = new BackupReminderUtils().BytesToConfigurationBackupReminderWeek(HexadecimalUtils.HexadecimalToByteArray(BackupRemindersScheduleData));

        configuration.DateTimeSettings.TimeFormat = (ElvoTor.Types.Configuration.TimeFormatSetting)TimeFormat;
        configuration.DateTimeSettings.DateFormat = (ElvoTor.Types.Configuration.DateFormatSetting)DateFormat;
        configuration.DateTimeSettings.AllowUserToConfigureDST = AllowUserConfigureDST;
        configuration.DateTimeSettings.HandInDefaultDays = HandInDefaultPeriod;
        configuration.DateTimeSettings.EmployeeValidityDefaultDays = EmployeeValidityDefaultPeriod;

        configuration.CompanyData.Name = CompanyDataName;
        configuration.CompanyData.Address = CompanyDataAddress;
        configuration.CompanyData.ZipCode = CompanyDataZipCode;
        configuration.CompanyData.City = CompanyDataCity;
        configuration.CompanyData.Province = CompanyDataProvince;
        configuration.CompanyData.Country = CompanyDataCountry;
        configuration.CompanyData.Phone = CompanyDataPhone;
        configuration.CompanyData.Email = CompanyDataEmail;

        if (CompanyDataLogo != "")
        {
            configuration.CompanyData.Logo = HexadecimalUtils.HexadecimalToByteArray(CompanyDataLogo);
        }
        // The same 100-byte minimum as in SaveData applies to the demo logo.
        if (configuration.CompanyData.Logo.Length < 100)
        {
            configuration.CompanyData.Logo = null;
        }

        configuration.Notifications.NotifyOverdueKeys = NotifyOverdueKeys;
        configuration.Notifications.NotifyOverdueEmployees = NotifyOverdueEmployees;
        configuration.Notifications.NotifyOverdueVisitors = NotifyOverdueVisitors;
        configuration.Notifications.NotifyBackupReminders = NotifyBackupReminder;
        // The timestamp precondition from SaveData holds here too: the text must match
        // CreationDateTimeFormat exactly.
        configuration.Notifications.LastBackupRemindersGeneratedDateTime = DateTime.ParseExact(LastBackupRemindersGeneratedDateTime, ElvoTor.DataModel.DateFormatter.CreationDateTimeFormat, CultureInfo.InvariantCulture);

        configuration.CKeyApprover.Enabled = EnableApproverCKey;

        configuration.Other.AllowEditingAlternativeMarkings = AllowEditingAltMarkings;
        configuration.Other.ForceToApplyDynamicKeyChangesManually = ForceToApplyDynamicKeyChangesManually;

        configuration.Retention.AutomaticallyDeleteAudiTrails = AutomaticallyDeleteAuditTrails;
        configuration.Retention.DaysToResetAuditTrail = DaysToResetAuditTrail;

        configuration.Security.ForceCKeyPinAfterIdle = ForceCKeyPinAfterIdle;
        configuration.Security.IdleTime = CKeyPinIdleTime;

        configuration.Retention.AutomaticallyDeleteLogFiles = AutomaticallyDeleteLogFiles;
        configuration.Retention.DaysToDeleteLogFiles = DaysToDeleteLogFiles;

        configuration.Retention.AutomaticallyDeleteEvents = AutomaticallyDeleteEvents;
        configuration.Retention.DaysToDeleteEvents = DaysToDeleteEvents;

        configuration.DateTimeSettings.DefaultKeyValidityMode = (ElvoTor.Types.Keys.KeyValidityMode)DefaultKeyValidityMode;
        configuration.DateTimeSettings.UseScheduleWhenDefaultKeyValidityAlways = UseScheduleWhenDefaultKeyValidityAlways;

        // These remote settings are fixed values rather than taken from any property, so every
        // demo restore writes the same four values.
        configuration.Remote.OfflineRevalidationPeriod = 65536;
        configuration.Remote.OfflineRevalidationsPerKey = 5;
        configuration.Remote.HeartbeatTime = 120;
        configuration.Remote.EnableOfflineSettings = false;

        ConfigurationService.UpdateConfiguration(configuration);
    }

}
