/*
 * Declares the job contract for dynamic keys, scoped by system id: listing by system, by key, and
 * by whether jobs are in the controller, create, update and delete, existence checks, counting and
 * lookups of a single job.
 */
using ElvoTor.DataModel;
using ElvoTor.Types.Jobs;
using ElvoTor.Types.Lockchart;
using System.Collections.ObjectModel;

namespace ElvoTor.Services.Interfaces
{
    public interface IDynamicKeyJobsService
    {
        bool DataLoaded { get; set; }
        ObservableCollection<Job> GetDynamicKeyJobsBySystem(int idSystem);
        ObservableCollection<Job> GetDynamicKeyJobsInControllerBySystem(int idSystem);
        ObservableCollection<Job> GetDynamicKeyJobsByDynamicKey(ElectronicKey dynamicKey);
        /// <summary>
        /// breakWhenFound defaults to true when callers leave it out.
        /// </summary>
        ObservableCollection<Job> GetKeyJobsNotInControllerByKey(ElectronicKey dynamicKey, bool breakWhenFound = true);
        ObservableCollection<Job> GetKeyJobsNotInControllerBySystem(int idSystem);
        void CreateDynamicKeyJob(Job job);
        void UpdateDynamicJob(Job job);
        bool AreThereJobs(int idSystem);
        /// <summary>
        /// The params arrays on these checks let callers pass any number of JobType values, or
        /// none.
        /// </summary>
        bool AreTherePendingJobsForDynamicKey(int idSystem, int idDynamicKey, params JobType[] jobTypesToSearch);
        bool AreTherePendingJobsForSystem(int idSystem, params JobType[] jobTypesToSearch);
        bool AreThereJobsInControllerForDynamicKey(int idSystem, int idDynamicKey, params JobType[] jobTypesToSearch);
        bool AreThereJobsInControllerForDynamicKeys(int idSystem);
        /// <summary>
        /// Overloaded: the four-argument form below drops idAuxElement and cylinderSide.
        /// </summary>
        Job GetDynamicKeyJob(int idSystem, int idDynamicKey, JobType type, JobReason reason, int idAuxElement, LockchartAccessSide cylinderSide);
        Job GetDynamicKeyJob(int idSystem, int idDynamicKey, JobType type, JobReason reason);
        void DeleteJob(Job job);
        void DeleteAccessesJobsByDynamicKey(int idSystem, int idDynamicKey);
        int CountDynamicKeysWithJobs(int idSystem);
        void Reset(int idSystem);
        /// <summary>
        /// Looks a job up by its own id, unlike the composite-key overloads above.
        /// </summary>
        Job GetDynamicKeyJobByID(int idSystem, int idJob);
    }
}
