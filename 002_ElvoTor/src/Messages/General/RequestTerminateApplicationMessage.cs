using ElvoTor.Managers.Messages.DataModel;

namespace ElvoTor.Messages.General
{
    /// <summary>
    /// Asks the application to terminate.
    /// </summary>
    public class RequestTerminateApplicationMessage : MessageBase
    {
    }
}
