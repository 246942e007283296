using ElvoTor.Managers.Parameters.DataModel;
using ElvoTor.UIModel.Cylinders;
using System.Collections.ObjectModel;

namespace ElvoTor.Parameters.Jobs
{
    /// <summary>
    /// Jobs received from the C-Key: their number and the result for each cylinder side.
    /// </summary>
    public class ReceiveJobsFromCKeyResultParameter : ParameterBase
    {
        public ReceiveJobsFromCKeyResultParameter(int numTotalJobs, ObservableCollection<ReceiveJobsListCylinderInformationItem> receivedJobsListItems)
        {
            NumTotalJobs = numTotalJobs;
            ReceivedJobsListItems = receivedJobsListItems;
        }

        public int NumTotalJobs { get; private set; }
        public ObservableCollection<ReceiveJobsListCylinderInformationItem> ReceivedJobsListItems { get; private set; }
    }
}
