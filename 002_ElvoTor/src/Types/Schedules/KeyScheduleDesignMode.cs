namespace ElvoTor.Types.Schedules
{
    /// <summary>
    /// What the schedule editor designs: the schedule of a key or a schedule template.
    /// </summary>
    public enum KeyScheduleDesignMode
    {
        Key,
        ScheduleTemplate
    }
}
