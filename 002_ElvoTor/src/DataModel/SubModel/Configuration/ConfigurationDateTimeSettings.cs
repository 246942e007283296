using ElvoTor.Types.Configuration;
using ElvoTor.Types.Keys;
using ElvoTor.Utils;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.DataModel.SubModel.Configuration
{
    /// <summary>
    /// Plain settings holder with no change notification or validation; edits are not announced to
    /// bindings.
    /// </summary>
    public class ConfigurationDateTimeSettings 
    {
        /// <summary>
        /// Defaults are a 24-hour clock, day-month-year dates, zero default days and DST
        /// configuration allowed.
        /// </summary>
        public ConfigurationDateTimeSettings()
        {
            TimeFormat = Types.Configuration.TimeFormatSetting.Hours24;
            DateFormat = Types.Configuration.DateFormatSetting.DDMMYYYY;
            // Zero is the starting value for both day counts; nothing here rejects negative
            // numbers.
            HandInDefaultDays = 0;
            EmployeeValidityDefaultDays = 0;
            AllowUserToConfigureDST = true;
        }

        /// <summary>
        /// Returns or sets the setting for formatting the time.
        /// </summary>
        public TimeFormatSetting TimeFormat { get; set; }
        /// <summary>
        /// Returns or sets the setting for formatting the date.
        /// </summary>
        public DateFormatSetting DateFormat { get; set; }
        /// <summary>
        /// Returns or sets the number of days after which a key is returned automatically when giving out a key.
        /// </summary>
        public int HandInDefaultDays { get; set; }
        /// <summary>
        /// Returns or sets the default number of days an employee is valid after creating a new employee.
        /// </summary>
        public int EmployeeValidityDefaultDays { get; set; }
        /// <summary>
        /// Returns or sets if the user wants the daytime summertime changes automatically.
        /// </summary>
        public bool AllowUserToConfigureDST { get; set; }

        /// <summary>
        /// Defines the default KeyValidityMode when creating a new Hand out
        /// </summary>
        public KeyValidityMode DefaultKeyValidityMode { get; set; }

        /// <summary>
        /// Defines if it should take schedule into account, when default key validity mode is always.
        /// </summary>
        public bool UseScheduleWhenDefaultKeyValidityAlways { get; set; }
    }
}
