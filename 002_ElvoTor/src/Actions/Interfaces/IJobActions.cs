/*
 * Job actions on cylinders and electronic keys: creating cylinder jobs and dynamic-key access,
 * audit-trail, validity and schedule jobs, listing and checking them per system, sending them to a
 * C-Key and receiving them back, and deleting them. AppController registers JobActions for this
 * interface.
 */
namespace ElvoTor.Actions.Interfaces
{
    using System.Collections.ObjectModel;
    using ElvoTor.DataModel;
    using ElvoTor.Types.Jobs;
    using ElvoTor.Types.Lockchart;

    /// <summary>
    /// Definition of the Job actions.
    /// </summary>
    public interface IJobActions
    {
        void DeletePlannedJobsForCylinder(Cylinder cylinder);

        ObservableCollection<Job> GetCylinderJobsBySystem(int idSystem);

        ObservableCollection<Job> GetDynamicKeyJobsBySystem(int idSystem);

        bool AreThereCylinderJobsPending(int idSystem);

        void CreateCylinderJob(Cylinder cylinder, JobType jobType, JobReason reason, int idAuxElement, LockchartAccessSide cylinderSide);

        /// <summary>
        /// Overload of the one above that also takes an extraData byte array.
        /// </summary>
        void CreateCylinderJob(Cylinder cylinder, JobType jobType, JobReason reason, int idAuxElement, LockchartAccessSide cylinderSide, byte[] extraData);

        void CreateDynamicKeyAccessesJob(ElectronicKey dynamicKey, JobType jobType, JobReason reason, int idAuxElement, LockchartAccessSide cylinderSide);

        void CreateElectronicKeyReadAuditTrailJob(ElectronicKey dynamicKey, JobType jobType, JobReason reason, byte[] extraData);

        void CreateElectronicKeyUpdateValidityJob(ElectronicKey electronicKey, JobType jobType, JobReason reason, byte[] extraData);

        void CreateElectronicKeyUpdateScheduleJob(ElectronicKey electronicKey, JobType jobType, JobReason reason, byte[] extraData);

        void SendCylinderTasksToCKey(ObservableCollection<Job> summarizedJobs);

        void ReceiveCylinderTasksFromCKey();

        /// <summary>
        /// The auto flag is optional and defaults to false; DeleteKeyJobs takes the same pair of
        /// arguments.
        /// </summary>
        void DeleteCylinderJobs(ObservableCollection<Job> summarizedJobs, bool auto = false);

        void DeleteKeyJobs(ObservableCollection<Job> summarizedJobs, bool auto = false);
    }
}
