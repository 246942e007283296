namespace ElvoTor.Utils.Settings
{
    /// <summary>
    /// Builds a stored revalidation time setting: days from bit 16, hours in bits 8 to 15 and minutes
    /// in bits 0 to 7
    /// </summary>
    public class ConfigurationRevalidationTimeUtils
    {
        /// <summary>
        /// Get the stored value of a revalidation time
        /// </summary>
        /// <param name="days">The days</param>
        /// <param name="hours">The hours</param>
        /// <param name="minutes">The minutes</param>
        public int DaysHoursAndMinutesToValue(int days, int hours, int minutes)
        {
            return (days << 16) | (hours << 8) | minutes;
        }
    }
}
