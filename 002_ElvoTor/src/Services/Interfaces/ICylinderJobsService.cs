/*
 * Declares a contract for jobs tied to cylinders, scoped by an integer system id: per-system
 * listing, single-job create, update and delete, lookup by a six-part key, and yes/no or count
 * queries.
 */
using ElvoTor.DataModel;
using ElvoTor.Types.Jobs;
using ElvoTor.Types.Lockchart;
using System.Collections.ObjectModel;

namespace ElvoTor.Services.Interfaces
{
    public interface ICylinderJobsService
    {
        /// <summary>
        /// Unlike some sibling interfaces, DataLoaded has a public setter here, so callers can
        /// change it too.
        /// </summary>
        bool DataLoaded { get; set; }
        ObservableCollection<Job> GetCylinderJobsBySystem(int idSystem);
        void CreateCylinderJob(Job job);
        void UpdateCylinderJob(Job job);
        Job GetCylinderJob(int idSystem, int idCylinder, JobType type, JobReason reason, int idAuxElement, LockchartAccessSide cylinderSide);
        bool AreThereJobs(int idSystem);
        bool AreTherePendingJobs(int idSystem);
        /// <summary>
        /// The params array lets callers list any number of JobType values inline, or none.
        /// </summary>
        bool AreTherePlannedJobsForCylinder(int idSystem, int idCylinder, params JobType[] jobTypesToSearch);
        bool AreTherePendingJobsForCylinder(int idSystem, int idCylinder, params JobType[] jobTypesToSearch);
        void DeleteJob(Job job);
        ObservableCollection<Job> GetPendingCylinderJobsByCKey(CKey cKey);
        ObservableCollection<Job> GetPlannedJobsByCylinder(Cylinder cylinder, LockchartAccessSide cylinderSide);
        int CountCylinderSidesWithJobs(int idSystem);
        void Reset(int idSystem);
    }
}
