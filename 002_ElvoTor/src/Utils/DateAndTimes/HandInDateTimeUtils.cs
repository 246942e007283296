/*
 * Works out the default hand-in date by adding a configured period to a base date, or returns
 * DateTime.MinValue when the configured period is permanent.
 */
using System;
using ElvoTor.DataModel.SubModel.Configuration.Sub;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.Settings;
using ElvoTor.Services.Interfaces;

namespace ElvoTor.Utils.DateAndTimes
{
    public class HandInDateTimeUtils
    {
        public HandInDateTimeUtils()
        {
        }

        public DateTime GetDefaultHandInDateTime (DateTime baseDateTime)
        {
            // The configured number is an encoded period. The utility turns it into years, months,
            // days and a Permanent flag, so the stored integer itself is not a day count.
            int handInPeriod = ServiceLocator.Current.GetService<IConfigurationService>().Configuration.DateTimeSettings.HandInDefaultDays;
            ConfigurationDaysPeriod period = new ConfigurationDaysPeriodUtils().IntToConfigurationDaysPeriod(handInPeriod);
            if (period.Permanent)
            {
                // DateTime.MinValue stands for a permanent hand-in, meaning no expiry date, so
                // callers must test for it before comparing dates.
                return DateTime.MinValue;
            }
            else
            {
                // Years, then months, then days are added in that order. AddMonths clamps to the
                // end of the month, so 31 January plus one month and one day becomes the last day
                // of February plus one day, not the 3rd or 4th of March.
                DateTime date = baseDateTime.AddYears(period.Years);
                date = date.AddMonths(period.Months);
                date = date.AddDays(period.Days);
                return date;
            }
        }
    }
}
