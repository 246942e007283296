namespace ElvoTor.Types.Schedules
{
    /// <summary>
    /// Kind of schedule a key has.
    /// </summary>
    public enum KeyScheduleMode
    {
        Standard,
        Advanced
    }
}
