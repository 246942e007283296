using System.Collections.Generic;
using System.Linq;
using ElvoTor.DataModel;
using ElvoTor.Services.Base;
using ElvoTor.Services.Interfaces;
using ElvoTor.Messages.Jobs;
using ElvoTor.Messages;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Types.Jobs;
using ElvoTor.Types.UI;
using ElvoTor.Utils;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Types.Lockchart;
using System.Collections.ObjectModel;

namespace ElvoTor.Services
{
    /// <summary>
    /// Caches the cylinder jobs of one system and keeps a per-side job count next to the cached
    /// list. Each change goes to the cache and to the jobs transceiver.
    /// </summary>
    public class CylinderJobsService: DataServiceBase<Job, int>, ICylinderJobsService
    {
        #region Fields

        private IJobsTransceiver _transceiver;
        /// <summary>
        /// The key is the cylinder ID for sides A and Both and the negated ID for side B, so the
        /// two sides count separately. For example, cylinder 7 gives key 7 for A and key -7 for B.
        /// The value is the number of jobs counted for that side.
        /// </summary>
        private Dictionary<int, int> _cylinderIDToJobsCountMapping = new Dictionary<int, int>();

        #endregion

        #region Constructors

        public CylinderJobsService()
            : base(ListEntityType.CylinderJobs)
            { }

        #endregion

        #region Properties

        /// <summary>
        /// The transceiver is resolved from the service locator on first use, not in the
        /// constructor, so it only needs to be registered before the first data call.
        /// </summary>
        private IJobsTransceiver Transceiver
        {
            get
            {
                _transceiver = _transceiver ?? ServiceLocator.Current.GetService<IJobsTransceiver>();
                return _transceiver;
            }
        }

        #endregion

        #region ICylinderJobsService

        /// <summary>
        /// Gets the cylinder jobs by system.
        /// </summary>
        /// <param name="idSystem">The id system.</param>
        /// <returns>ObservableCollection&lt;Job&gt;.</returns>
        public ObservableCollection<Job> GetCylinderJobsBySystem(int idSystem)
        {
            LoadDataIfNeeded(idSystem);
            return this.Entities;
        }

        /// <summary>
        /// Creates the cylinder job.
        /// </summary>
        /// <param name="job">The job.</param>
        public void CreateCylinderJob(Job job)
        {
            LogManager.LogTechnical("Start CylinderJobsService_CreateCylinderJob");

            // This adds the job to the cache before the back end stores it. If CreateJob throws,
            // the job stays in the cached list, but the side count is not updated.
            LoadDataIfNeeded(job.IDSystem);

            AddEntity(job);

            LogManager.LogTechnical("CylinderJobsService_CreateCylinderJob AddEntity(job) End");

            Transceiver.CreateJob(job);

            // The side count is raised here and when the jobs are loaded. Updates never move a job
            // between sides in this map.
            UpdateCylinderIDToJobsCountMapping(job.Cylinder, job.CylinderSide);

            LogManager.LogTechnical("CylinderJobsService_CreateCylinderJob End");
        }

        /// <summary>
        /// Updates the cylinder job.
        /// </summary>
        /// <param name="job">The job.</param>
        public void UpdateCylinderJob(Job job)
        {
            LogManager.LogTechnical("Start CylinderJobsService_UpdateCylinderJob");

            LoadDataIfNeeded(job.IDSystem);

            // Only the back end is told about the update. The cached Job is left as it is, so any
            // edits already made to that same instance show at once.
            Transceiver.UpdateJob(job);

            LogManager.LogTechnical("CylinderJobsService_UpdateCylinderJob End");
        }

        /// <summary>
        /// Gets the cylinder job.
        /// </summary>
        /// <param name="idSystem">The id system.</param>
        /// <param name="idCylinder">The id cylinder.</param>
        /// <param name="type">The type.</param>
        /// <param name="reason">The reason.</param>
        /// <param name="idAuxElement">The id aux element.</param>
        /// <param name="cylinderSide">The cylinder side.</param>
        /// <returns>Job.</returns>
        public Job GetCylinderJob(int idSystem, int idCylinder, JobType type, JobReason reason, int idAuxElement, LockchartAccessSide cylinderSide)
        {
            LoadDataIfNeeded(idSystem);

            int entitiesCount = Entities.Count;
            for (int i = 0; i < entitiesCount; ++i)
            {
                // All five fields must match, a job on Both matching side A or B and the other way
                // round. The first match in list order is returned.
                if (Entities[i].IDElement == idCylinder && Entities[i].Type == type && Entities[i].Reason == reason && Entities[i].IDAuxElement == idAuxElement && IsSameSide(Entities[i].CylinderSide, cylinderSide))
                {
                    LogManager.LogTechnical("CylinderJobsService_GetCylinderJob record found");
                    return Entities[i];
                }
            }

            LogManager.LogTechnical("CylinderJobsService_GetCylinderJob End");
            return null;
        }

        /// <summary>
        /// Ares the there jobs.
        /// </summary>
        /// <param name="idSystem">The id system.</param>
        /// <returns><c>true</c> if there are jobs, <c>false</c> otherwise.</returns>
        public bool AreThereJobs(int idSystem)
        {
            LogManager.LogTechnical("CylinderJobsService_AreThereJobs");
            LoadDataIfNeeded(idSystem);

            return Entities.Count > 0;
        }

        /// <summary>
        /// Ares the there pending jobs.
        /// </summary>
        /// <param name="idSystem">The id system.</param>
        /// <returns><c>true</c> if there are pending jobs, <c>false</c> otherwise.</returns>
        public  bool AreTherePendingJobs(int idSystem)
        {
            LogManager.LogTechnical("CylinderJobsService_AreThereJobs");
            LoadDataIfNeeded(idSystem);

            // The list is copied before filtering, so this scans every job even when the first one
            // is pending.
            return Entities.ToList().FindAll(j => j.Status == JobStatus.Pending).Count > 0;
        }

        /// <summary>
        /// Ares the there planned jobs for cylinder.
        /// </summary>
        /// <param name="idSystem">The id system.</param>
        /// <param name="idCylinder">The id cylinder.</param>
        /// <param name="jobTypesToSearch">The job types to search.</param>
        /// <returns><c>true</c> if there are planned jobs for the cylinder, <c>false</c> otherwise.</returns>
        public bool AreTherePlannedJobsForCylinder(int idSystem, int idCylinder, params JobType[] jobTypesToSearch)
        {
            LogManager.LogTechnical("CylinderJobsService_AreTherePlannedJobsForCylinder");
            LoadDataIfNeeded(idSystem);

            int entitiesCount = Entities.Count;
            for (int i = 0; i < entitiesCount; ++i)
            {
                if (Entities[i].IDElement == idCylinder && Entities[i].Status == JobStatus.Planned)
                {
                    // Only null means any type. Calling with no types passes an empty array, not
                    // null, so no job matches and the result is false.
                    if (jobTypesToSearch != null)
                    {
                        if (!jobTypesToSearch.Contains(Entities[i].Type))
                        {
                            continue;
                        }
                    }

                    LogManager.LogTechnical("CylinderJobsService_AreTherePlannedJobsForCylinder there are planned job for cylinder");
                    return true;
                }
            }

            LogManager.LogTechnical("CylinderJobsService_AreTherePlannedJobsForCylinder no planned jobs");
            return false;
        }

        /// <summary>
        /// Ares the there pending jobs for cylinder.
        /// </summary>
        /// <param name="idSystem">The id system.</param>
        /// <param name="idCylinder">The id cylinder.</param>
        /// <param name="jobTypesToSearch">The job types to search.</param>
        /// <returns><c>true</c> if there are pending jobs for the cylinder, <c>false</c> otherwise.</returns>
        public bool AreTherePendingJobsForCylinder(int idSystem, int idCylinder, params JobType[] jobTypesToSearch)
        {
            LogManager.LogTechnical("CylinderJobsService_AreThePendingJobsForCylinder");
            LoadDataIfNeeded(idSystem);

            int entitiesCount = Entities.Count;
            for (int i = 0; i < entitiesCount; ++i)
            {
                if (Entities[i].IDElement == idCylinder && Entities[i].Status == JobStatus.Pending)
                {
                    // Only null means any type. Calling with no types passes an empty array, not
                    // null, so no job matches and the result is false.
                    if (jobTypesToSearch != null)
                    {
                        if (!jobTypesToSearch.Contains(Entities[i].Type))
                        {
                            continue;
                        }
                    }

                    LogManager.LogTechnical("CylinderJobsService_AreThePendingJobsForCylinder there are pending job for cylinder");
                    return true;
                }
            }

            LogManager.LogTechnical("CylinderJobsService_AreThePendingJobsForCylinder no pending jobs");
            return false;
        }

        /// <summary>
        /// Deletes the job.
        /// </summary>
        /// <param name="job">The job.</param>
        public void DeleteJob(Job job)
        {
            LogManager.LogTechnical("Start CylinderJobsService_DeleteJob");
            LoadDataIfNeeded(job.IDSystem);

            // The back end deletes the job first. If that call throws, the cache and the side
            // count still hold the job.
            Transceiver.DeleteJob(job);

            RemoveEntity(job);

            UpdateCylinderIDToJobsCountMappingOnDelete(job.Cylinder, job.CylinderSide);

            LogManager.LogTechnical("CylinderJobsService_DeleteJob End");
            // Job notifications are refreshed only after the cache and the count reflect the
            // deletion.
            MessageManager.Send(new RefreshJobNotificationsMessage());
        }

        /// <summary>
        /// Gets the pending cylinder jobs of a C-Key.
        /// </summary>
        /// <param name="cKey">The C-Key.</param>
        /// <returns>ObservableCollection&lt;Job&gt;.</returns>
        public ObservableCollection<Job> GetPendingCylinderJobsByCKey(CKey cKey)
        {
            LogManager.LogTechnical("Start CylinderJobsService_GetTypeCylinderJobsByCylinderID");
            LoadDataIfNeeded(cKey.IDSystem);

            ObservableCollection<Job> cylinderJobs = new ObservableCollection<Job>();

            int entitiesCount = Entities.Count;
            for (int i = 0; i < entitiesCount; ++i)
            {
                Job cylinderJob = Entities[i];
                if (cylinderJob.Status == JobStatus.Pending && cylinderJob.IDCKey == cKey.ID)
                {
                    cylinderJobs.Add(cylinderJob);
                }
            }

            return cylinderJobs;
        }

        /// <summary>
        /// Returns the planned jobs for one side of a cylinder. Side B matches only B jobs. Any
        /// other side matches both A and Both jobs, which is the same grouping the side-count keys
        /// use.
        /// </summary>
        public ObservableCollection<Job> GetPlannedJobsByCylinder(Cylinder cylinder, LockchartAccessSide cylinderSide)
        {
            LogManager.LogTechnical("Start CylinderJobsService_GetTypeCylinderJobsByCylinderSide");
            LoadDataIfNeeded(cylinder.IDSystem);

            ObservableCollection<Job> cylinderJobs = new ObservableCollection<Job>();

            int entitiesCount = Entities.Count;
            for (int i = 0; i < entitiesCount; ++i)
            {
                Job cylinderJob = Entities[i];
                if (cylinderJob.Cylinder.ID == cylinder.ID && cylinderJob.Status == JobStatus.Planned)
                {
                    if (cylinderSide == LockchartAccessSide.B)
                    {
                        if (cylinderJob.CylinderSide == LockchartAccessSide.B)
                        {
                            cylinderJobs.Add(cylinderJob);
                        }
                    }
                    else
                    {
                        if (cylinderJob.CylinderSide == LockchartAccessSide.A || cylinderJob.CylinderSide == LockchartAccessSide.Both)
                        {
                            cylinderJobs.Add(cylinderJob);
                        }
                    }
                }
            }

            return cylinderJobs;
        }

        /// <summary>
        /// Counts the cylinder sides with jobs.
        /// </summary>
        /// <param name="idSystem">The id system.</param>
        /// <returns>System.Int32.</returns>
        public int CountCylinderSidesWithJobs(int idSystem)
        {
            LogManager.LogTechnical("Start CylinderJobsService_CountCylinderSidesWithJobs");
            LoadDataIfNeeded(idSystem);

            // This counts cylinder sides, not jobs. Three jobs on 7/A and one on 7/B give 2.
            return _cylinderIDToJobsCountMapping.Keys.Count;
        }

        public void Reset(int idSystem)
        {
            DataLoaded = false;

            ClearEntities();

            ResetCylinderIDToJobsCountMapping();
        }

        #endregion

        #region Private methods
        
        /// <summary>
        /// Loads the cylinder jobs of the system from the transceiver in place of those cached.
        /// </summary>
        private void LoadDataIfNeeded(int idSystem)
        {
            if (DataLoaded)
            {
                return;
            }

            try
            {
                LoadingData = true;
                ClearEntities();
                ResetCylinderIDToJobsCountMapping();

                foreach (Job job in Transceiver.GetCylinderJobsBySystem(idSystem))
                {
                    AddEntity(job);
                    UpdateCylinderIDToJobsCountMapping(job.Cylinder, job.CylinderSide);
                }

                DataLoaded = true;
            }
            finally
            {
                LoadingData = false;
            }
        }

        /// <summary>
        /// A single cylinder's job planned on Both is the one planned on its side A or B.
        /// </summary>
        private static bool IsSameSide(LockchartAccessSide jobSide, LockchartAccessSide cylinderSide)
        {
            if (jobSide == LockchartAccessSide.Both)
                return cylinderSide != LockchartAccessSide.None;
            if (cylinderSide == LockchartAccessSide.Both)
                return jobSide != LockchartAccessSide.None;
            return jobSide == cylinderSide;
        }

        private void UpdateCylinderIDToJobsCountMapping(Cylinder cylinder, LockchartAccessSide cylinderSide)
        {
            int cylinderID = cylinder.ID;
            if (cylinderSide == LockchartAccessSide.B)
            {
                cylinderID = -cylinderID;
            }

            int count;
            // A new side starts at 1, and each later job on that side adds 1.
            if (_cylinderIDToJobsCountMapping.TryGetValue(cylinderID, out count))
            {
                _cylinderIDToJobsCountMapping[cylinderID]++;
            }
            else
            {
                _cylinderIDToJobsCountMapping.Add(cylinderID, 1);
            }
        }

        private void UpdateCylinderIDToJobsCountMappingOnDelete(Cylinder cylinder, LockchartAccessSide cylinderSide)
        {
            int cylinderID = cylinder.ID;
            if (cylinderSide == LockchartAccessSide.B)
            {
                cylinderID = -cylinderID;
            }

            int count;
            if (_cylinderIDToJobsCountMapping.TryGetValue(cylinderID, out count))
            {
                // A side whose last job is removed loses its key, so the key count only includes
                // sides that still have jobs. Deleting a side that is not in the map does nothing.
                if (count > 1)
                {
                    _cylinderIDToJobsCountMapping[cylinderID]--;
                }
                else
                {
                    _cylinderIDToJobsCountMapping.Remove(cylinderID);
                }
            }
        }

        private void ResetCylinderIDToJobsCountMapping()
        {
            _cylinderIDToJobsCountMapping.Clear();
        }

        #endregion    
    }
}
