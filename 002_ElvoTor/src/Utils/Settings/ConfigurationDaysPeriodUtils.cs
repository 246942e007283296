using ElvoTor.DataModel.SubModel.Configuration.Sub;

namespace ElvoTor.Utils.Settings
{
    /// <summary>
    /// Reads the default periods of the configuration, which are stored as a number of days.
    /// </summary>
    public class ConfigurationDaysPeriodUtils
    {
        /// <summary>
        /// 0 days is a permanent period; any other number is that many days.
        /// </summary>
        public ConfigurationDaysPeriod IntToConfigurationDaysPeriod(int days)
        {
            ConfigurationDaysPeriod period = new ConfigurationDaysPeriod();

            if (days != 0)
            {
                period.Permanent = false;
                period.Days = days;
            }

            return period;
        }
    }
}
