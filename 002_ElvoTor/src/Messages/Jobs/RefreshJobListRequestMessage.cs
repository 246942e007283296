using ElvoTor.Managers.Messages.DataModel;

namespace ElvoTor.Messages.Jobs
{
    /// <summary>
    /// Asks the job list to reload.
    /// </summary>
    public class RefreshJobListRequestMessage : MessageBase
    {
    }
}
