namespace ElvoTor.Utils.Settings
{
    /// <summary>
    /// Reads a stored idle time setting, hours in the high 16 bits and minutes in the low 16 bits
    /// </summary>
    public class ConfigurationCKeyIdleTimeUtils
    {
        /// <summary>
        /// Get the hours of a stored idle time
        /// </summary>
        /// <param name="value">The stored value</param>
        public int ValueToCKeyIdleHours(int value)
        {
            return value >> 16;
        }

        /// <summary>
        /// Get the minutes of a stored idle time
        /// </summary>
        /// <param name="value">The stored value</param>
        public int ValueToCKeyIdleMinutes(int value)
        {
            return value & 0xFFFF;
        }
    }
}
