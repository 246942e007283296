namespace ElvoTor.Types.Schedules
{
    /// <summary>
    /// Day a slot of an advanced schedule starts or ends on; Always stands for every day.
    /// </summary>
    public enum ScheduleDayOfWeek
    {
        Monday,
        Tuesday,
        Wednesday,
        Thursday,
        Friday,
        Saturday,
        Sunday,
        Always
    }
}
