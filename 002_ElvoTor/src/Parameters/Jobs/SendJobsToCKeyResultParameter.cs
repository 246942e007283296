/*
 * ParameterBase holding the job counts of one send run and the remaining to-do items, all set once
 * by the constructor. The LOAK and LOUK counts sit alongside the totals for sent jobs, jobs with
 * errors, jobs that did not fit and jobs with wrong options.
 */
using ElvoTor.Managers.Parameters.DataModel;
using ElvoTor.UIModel.Cylinders;
using System.Collections.ObjectModel;

namespace ElvoTor.Parameters.Jobs
{
    /// <summary>
    /// Counts of the jobs sent to the C-Key, and the cylinder sides left to do.
    /// </summary>
    public class SendJobsToCKeyResultParameter : ParameterBase
    {
        public SendJobsToCKeyResultParameter(int jobsSentToCKey, int jobsWithErrors, int jobsDidNotFit, ObservableCollection<ToDoListCylinderInformationItem> toDoListItems, int jobsNotEnoughListSizeLOAK, int jobsNotEnoughListSizeLOUK, int jobsWrongCOptions)
        {
            // The counts are stored as given; no relation among them, such as a sum, is enforced.
            JobsSentToCKey = jobsSentToCKey;
            JobsWithErrors = jobsWithErrors;
            JobsDidNotFit = jobsDidNotFit;
            // The collection is kept by reference and not copied, so the receiver works on the
            // same list the sender built.
            ToDoListItems = toDoListItems;
            JobsNotEnoughListSizeLOAK = jobsNotEnoughListSizeLOAK;
            JobsNotEnoughListSizeLOUK = jobsNotEnoughListSizeLOUK;
            JobsWrongCOptions = jobsWrongCOptions;
        }

        public int JobsSentToCKey { get; private set; }
        public int JobsWithErrors { get; private set; }
        public int JobsDidNotFit { get; private set; }
        public ObservableCollection<ToDoListCylinderInformationItem> ToDoListItems { get; private set; }
        public int JobsNotEnoughListSizeLOAK { get; private set; }
        public int JobsNotEnoughListSizeLOUK { get; private set; }
        public int JobsWrongCOptions { get; private set; }
    }
}
