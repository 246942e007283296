namespace ElvoTor.Utils.Settings
{
    /// <summary>
    /// Key names of the settings in the configurations table
    /// </summary>
    public static class ConfigurationSettingsNames
    {
        public const string RevalidationPeriodOffline = "RevalidationPeriodOffline";
    }
}
