namespace ElvoTor.Types.Configuration
{
    /// <summary>
    /// How times are shown.
    /// </summary>
    public enum TimeFormatSetting
    {
        Hours24,
        Hours12
    }
}
