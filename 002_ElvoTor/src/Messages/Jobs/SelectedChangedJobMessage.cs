using ElvoTor.DataModel;
using ElvoTor.Managers.Messages.DataModel;

namespace ElvoTor.Messages.Jobs
{
    /// <summary>
    /// Sent when the selection of a job has changed.
    /// </summary>
    public class SelectedChangedJobMessage : MessageBase
    {
        public SelectedChangedJobMessage(Job job)
        {
            Job = job;
        }

        public Job Job { get; private set; }
    }
}
