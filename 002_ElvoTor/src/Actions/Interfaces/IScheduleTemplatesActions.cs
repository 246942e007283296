namespace ElvoTor.Actions.Interfaces
{
    /// <summary>
    /// Definition of the Schedule templates actions.
    /// </summary>
    public interface IScheduleTemplatesActions
    {
    }
}
