namespace ElvoTor.Types.Configuration
{
    /// <summary>
    /// How dates are shown.
    /// </summary>
    public enum DateFormatSetting
    {
        DDMMYYYY,
        MMDDYYYY,
        YYYYMMDD
    }
}
