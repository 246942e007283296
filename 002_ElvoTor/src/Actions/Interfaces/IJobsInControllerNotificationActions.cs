namespace ElvoTor.Actions.Interfaces
{
    /// <summary>
    /// Definition of the Jobs in controller notifications actions.
    /// </summary>
    public interface IJobsInControllerNotificationActions
    {
    }
}
