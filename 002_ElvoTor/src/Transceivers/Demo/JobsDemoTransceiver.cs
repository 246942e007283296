/*
 * Keeps cylinder and dynamic key jobs of every system in memory for demo mode in one DemoRows
 * store. Jobs are told apart by ElementType, and for dynamic keys by IDElement. Deleting a dynamic
 * key's jobs walks the filtered query and removes each match through DeleteJob.
 */
using ElvoTor.DataModel;
using ElvoTor.Transceivers.DatabaseTransceivers;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Types.Jobs;
using System.Collections.ObjectModel;

namespace ElvoTor.Transceivers.Demo
{
    // @cond HIDDEN_SYMBOLS

    /// <summary>
    /// Transceiver responsible for the Job class in demo mode: keeps the jobs of the cylinders and
    /// of the dynamic keys in memory.
    /// </summary>
    public class JobsDemoTransceiver : JobsTransceiver, IJobsTransceiver
    {
        /// <summary>
        /// Holds cylinder and dynamic key jobs together; ElementType decides which per-system query
        /// returns a job.
        /// </summary>
        private readonly DemoRows<Job, int> mRows = new DemoRows<Job, int>();

        public JobsDemoTransceiver() : base()
        {

        }

        public Job CreateJob(Job job)
        {
            return mRows.Save(job);
        }

        public void UpdateJob(Job job)
        {
            mRows.Save(job);
        }

        public void DeleteJob(Job job)
        {
            mRows.Delete(job.IDSystem, job.ID);
        }

        public void DeleteJobsByDynamicKey(int idSystem, int idDynamicKey)
        {
            // Only jobs whose ElementType is DynamicKey and whose IDElement equals idDynamicKey
            // are picked; cylinder jobs with the same IDElement are left alone.
            foreach (Job job in mRows.GetBySystem(idSystem, j => j.ElementType == JobElement.DynamicKey && j.IDElement == idDynamicKey))
            {
                DeleteJob(job);
            }
        }

        public void DeleteJobsBySystem(int idSystem)
        {
            mRows.DeleteBySystem(idSystem);
        }

        public ObservableCollection<Job> GetCylinderJobsBySystem(int idSystem)
        {
            // A job whose ElementType is neither Cylinder nor DynamicKey would appear in neither
            // of these two lists.
            return mRows.GetBySystem(idSystem, j => j.ElementType == JobElement.Cylinder);
        }

        public ObservableCollection<Job> GetDynamicKeyJobsBySystem(int idSystem)
        {
            return mRows.GetBySystem(idSystem, j => j.ElementType == JobElement.DynamicKey);
        }
    }

    // @endcond
}
