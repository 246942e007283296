using System;
using ElvoTor.DataModel.SubModel.Configuration.Sub;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.Settings;
using ElvoTor.Services.Interfaces;

namespace ElvoTor.Utils.DateAndTimes
{
    /// <summary>
    /// Works out the validity end of a new employee from the configured default period.
    /// </summary>
    public class EmployeeValidityUtils
    {
        public EmployeeValidityUtils()
        {
        }

        /// <summary>
        /// A Permanent period returns null: the employee has no validity end.
        /// </summary>
        public DateTime? GetFinalEmployeeValidityDateTime(DateTime baseDateTime)
        {
            int validityPeriod = ServiceLocator.Current.GetService<IConfigurationService>().Configuration.DateTimeSettings.EmployeeValidityDefaultDays;
            ConfigurationDaysPeriod period = new ConfigurationDaysPeriodUtils().IntToConfigurationDaysPeriod(validityPeriod);
            if (period.Permanent)
            {
                return null;
            }

            return baseDateTime.AddYears(period.Years).AddMonths(period.Months).AddDays(period.Days);
        }
    }
}
