/*
 * Enumerates controller job states; None, the first member, is the default value 0.
 */
namespace ElvoTor.RemoteController.DataModel
{
    public enum ControllerJobStatus
    {
        None,
        NotExecuted,
        Executed,
        Error,
        UnknownJob
    }
}
