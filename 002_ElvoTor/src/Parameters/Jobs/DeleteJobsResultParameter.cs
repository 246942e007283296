using ElvoTor.Managers.Parameters.DataModel;

namespace ElvoTor.Parameters.Jobs
{
    /// <summary>
    /// Result of deleting jobs: cancelled, or not deleted from the controller.
    /// </summary>
    public class DeleteJobsResultParameter : ParameterBase
    {
        public DeleteJobsResultParameter(bool cancelled, bool errorInController)
        {
            Cancelled = cancelled;
            ErrorInController = errorInController;
        }

        public bool Cancelled { get; private set; }
        public bool ErrorInController { get; private set; }
    }
}
