/*
 * Keeps an in-memory cache of one system's dynamic key jobs, filled from IJobsTransceiver, and
 * answers lookups on it by key, status, type and reason. Every public method except Reset first
 * calls LoadDynamicKeyJobsBySystem, which reads from the transceiver only while DataLoaded is
 * false, so the first call decides which system is cached until Reset clears it. Writes go to the
 * transceiver and to the cached Entities in the same call. Alongside, m_DynamicKeyIDsWithJobs
 * counts per key the jobs that are not automatic audit trail reads; create, load and delete keep
 * it in step, and CountDynamicKeysWithJobs reads its size.
 */
using System;
using System.Collections.Generic;
using ElvoTor.DataModel;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Messages.Jobs;
using ElvoTor.Services.Base;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.Jobs;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Types.UI;
using System.Collections.ObjectModel;
using System.Linq;
using ElvoTor.Types.Lockchart;

namespace ElvoTor.Services
{
    public class DynamicKeyJobsService : DataServiceBase<Job, Int32>, IDynamicKeyJobsService
    {
        /// <summary>
        /// Resolved on first use through the Transceiver property and reused after that.
        /// </summary>
        private IJobsTransceiver m_Transceiver;
        /// <summary>
        /// Maps a dynamic key ID to how many of its counted jobs are cached; an entry is removed
        /// instead of reaching zero, so Keys.Count is the number of keys with at least one counted
        /// job.
        /// </summary>
        private Dictionary<Int32, Int32> m_DynamicKeyIDsWithJobs = new Dictionary<Int32, Int32>();

        public DynamicKeyJobsService() : base(ListEntityType.DynamicKeyJobs)
        {
            // EMPTY
        }

        // Transceiver property
        //##################################

        private IJobsTransceiver Transceiver
        {
            get
            {
                // The service locator is asked only the first time a transceiver call is made;
                // later calls reuse the stored instance.
                if (m_Transceiver == null) m_Transceiver = ServiceLocator.Current.GetService<IJobsTransceiver>();
                return m_Transceiver;
            }
        }

        // IDynamicKeyJobsService
        //##################################

        public ObservableCollection<Job> GetDynamicKeyJobsBySystem(Int32 idSystem)
        {
            LoadDynamicKeyJobsBySystem(idSystem);
            // Returns the cached collection itself rather than a filtered copy, so callers see
            // later adds and removals.
            return Entities;
        }

        //EXPORT&IMPORT
        public ObservableCollection<Job> GetDynamicKeyJobsInControllerBySystem(Int32 idSystem)
        {
            LogManager.LogTechnical("DynamicKeyJobsService.GetDynamicKeyJobsInControllerBySystem");

            LoadDynamicKeyJobsBySystem(idSystem);
            ObservableCollection<Job> resultList = new ObservableCollection<Job>();

            // Keeps only jobs with status SentToController, in cache order; an empty cache gives
            // an empty collection.
            Int32 count = Entities.Count;
            for (Int32 i = 0; i < count; i++)
            {
                // Status is the first one to check because they will be the less ones
                if (Entities[i].Status != JobStatus.SentToController) continue;
                resultList.Add(Entities[i]);
            }

            return resultList;
        }

        public ObservableCollection<Job> GetDynamicKeyJobsByDynamicKey(ElectronicKey dynamicKey)
        {
            LogManager.LogTechnical("DynamicKeyJobsService.GetDynamicKeyJobsByDynamicKey");

            // The key's IDSystem only matters when nothing is cached yet; otherwise the current
            // cache is searched.
            LoadDynamicKeyJobsBySystem(dynamicKey.IDSystem);
            ObservableCollection<Job> resultList = new ObservableCollection<Job>();

            Int32 count = Entities.Count;
            for (Int32 i = 0; i < count; i++)
            {
                // ID is the first one to check because they will be the less ones
                if (Entities[i].IDElement != dynamicKey.ID) continue;
                resultList.Add(Entities[i]);
            }

            return resultList;
        }


        /// <summary>
        /// Returns Pending jobs of the given key; with breakWhenFound true, the default, the loop
        /// stops at the first match, so the result holds at most one job.
        /// </summary>
        public ObservableCollection<Job> GetKeyJobsNotInControllerByKey(ElectronicKey dynamicKey, Boolean breakWhenFound = true)
        {
            LogManager.LogTechnical("KeyJobsService.GetKeyJobsNotInControllerByKey");

            LoadDynamicKeyJobsBySystem(dynamicKey.IDSystem);
            ObservableCollection<Job> resultList = new ObservableCollection<Job>();

            Int32 count = Entities.Count;
            for (Int32 i = 0; i < count; i++)
            {
                // ID is the first one to check because they will be the less ones
                if (Entities[i].IDElement != dynamicKey.ID) continue;

                // The other ones to check
                if (Entities[i].Status != JobStatus.Pending) continue;

                // If accomplish all the requirements, add it to result
                resultList.Add(Entities[i]);
                if (breakWhenFound) break;
            }

            return resultList;
        }

        public ObservableCollection<Job> GetKeyJobsNotInControllerBySystem(Int32 idSystem)
        {
            LogManager.LogTechnical("DynamicKeyJobsService.GetKeyJobsNotInControllerBySystem");

            LoadDynamicKeyJobsBySystem(idSystem);
            ObservableCollection<Job> resultList = new ObservableCollection<Job>();

            Int32 count = Entities.Count;
            for (Int32 i = 0; i < count; i++)
            {
                if (Entities[i].Status != JobStatus.Pending) continue;
                // Keeps one pending job per key, the first in cache order. Example: pending jobs
                // for keys 3, 3 and 5 give the first job of key 3 and the job of key 5. The Any
                // scan makes this quadratic in the number of pending jobs.
                if (resultList.Any(s => s.IDElement == Entities[i].IDElement)) continue; // exclude if there is another job for the same DynamicKey
                resultList.Add(Entities[i]);
            }

            return resultList;
        }

        public void CreateDynamicKeyJob(Job job)
        {
            LogManager.LogTechnical("DynamicKeyJobsService.CreateDynamicKeyJob");

            // Loading comes before adding because a load empties Entities; adding first would lose
            // the new job on the following load.
            LoadDynamicKeyJobsBySystem(job.IDSystem);
            // The job is cached before the transceiver call, so if CreateJob throws the job stays
            // in Entities but is not counted.
            AddEntity(job);

            LogManager.LogTechnical("DynamicKeyJobsService: Calling limited dynamic key jobs transceiver");
            Transceiver.CreateJob(job);
            // AT Management: START

            // AT Management Case 1: Program Audit Trail, don't need to increment internal counter.
            // Case 2: Read Audit Trail, debe or not to increment
            // We can add 1 job for each dynamic key
            if (job.Reason != JobReason.ReadAuditTrail || (job.Reason == JobReason.ReadAuditTrail && !job.ElectronicKey.AutomaticAT)) IncreaseCountersWithJobs(job.ElectronicKey);
            // AT Management: END
            LogManager.LogTechnical("DynamicKeyJobsService.CreateDynamicKeyJob END");
        }

        public void UpdateDynamicJob(Job job)
        {
            LogManager.LogTechnical("DynamicKeyJobsService.UpdateDynamicJob");

            LoadDynamicKeyJobsBySystem(job.IDSystem);
            // Only the transceiver is called; Entities and the counters are left as they are.
            Transceiver.UpdateJob(job);

            LogManager.LogTechnical("DynamicKeyJobsService.UpdateDynamicJob END");
        }

        public Boolean AreThereJobs(Int32 idSystem)
        {
            LogManager.LogTechnical("DynamicKeyJobsService.AreThereJobs");

            LoadDynamicKeyJobsBySystem(idSystem);
            // True when any job of the system is cached, whatever its status, type or key.
            return Entities.Count > 0;
        }

        public Boolean AreTherePendingJobsForDynamicKey(Int32 idSystem, Int32 idDynamicKey, params JobType[] jobTypesToSearch)
        {
            LogManager.LogTechnical("DynamicKeyJobsService.AreTherePendingJobsForKey");

            LoadDynamicKeyJobsBySystem(idSystem);

            Int32 count = Entities.Count;
            for (Int32 i = 0; i < count; i++)
            {
                // Status is not checked here; the first job of the key that is not an automatic
                // audit trail read and passes the type filter returns true.
                if (Entities[i].IDElement == idDynamicKey)
                {
                    if (Entities[i].Reason == JobReason.ReadAuditTrail && Entities[i].ElectronicKey.AutomaticAT) continue; // exclude jobs from Audit Trails in Service Software

                    // Only a null jobTypesToSearch skips the type filter; otherwise the job's Type
                    // must be in the array.
                    if (jobTypesToSearch != null && !jobTypesToSearch.Contains(Entities[i].Type)) continue; // it doesn't match the selected job types, continue with the following ones

                    LogManager.LogTechnical("DynamicKeyJobsService.AreTherePendingJobsForDynamicKey = TRUE");
                    return true;
                }
            }

            LogManager.LogTechnical("DynamicKeyJobsService.AreTherePendingJobsForDynamicKey = FALSE");
            return false;
        }

        public Boolean AreTherePendingJobsForSystem(Int32 idSystem, params JobType[] jobTypesToSearch)
        {
            LoadDynamicKeyJobsBySystem(idSystem);

            Int32 count = Entities.Count;
            for (Int32 i = 0; i < count; i++)
            {
                // Unlike the per-key check, this filters on Pending status and does not skip
                // automatic audit trail reads.
                if (Entities[i].Status == JobStatus.Pending)
                {
                    if (jobTypesToSearch != null && !jobTypesToSearch.Contains(Entities[i].Type)) continue; // it doesn't match the selected job types, continue with the following ones
                    return true;
                }
            }

            return false;
        }

        public Boolean AreThereJobsInControllerForDynamicKey(Int32 idSystem, Int32 idDynamicKey, params JobType[] jobTypesToSearch)
        {
            LogManager.LogTechnical("DynamicKeyJobsService.AreThereJobsInControllerForDynamicKey");

            LoadDynamicKeyJobsBySystem(idSystem);

            Int32 count = Entities.Count;
            for (Int32 i = 0; i < count; i++)
            {
                if (Entities[i].IDElement == idDynamicKey)
                {
                    // Returns true on the first job of the key that is SentToController and passes
                    // the type filter.
                    if (Entities[i].Status == JobStatus.SentToController)
                    {
                        if (jobTypesToSearch != null && !jobTypesToSearch.Contains(Entities[i].Type)) continue; // it doesn't match the selected job types, continue with the following ones

                        LogManager.LogTechnical("DynamicKeyJobsService.AreThereJobsInControllerForDynamicKey = TRUE");
                        return true;
                    }
                }
            }

            LogManager.LogTechnical("DynamicKeyJobsService.AreThereJobsInControllerForDynamicKey = FALSE");
            return false;
        }

        public Boolean AreThereJobsInControllerForDynamicKeys(Int32 idSystem)
        {
            LogManager.LogTechnical("DynamicKeyJobsService.AreThereJobsInControllerForDynamicKeys");

            LoadDynamicKeyJobsBySystem(idSystem);

            Int32 count = Entities.Count;
            for (Int32 i = 0; i < count; i++)
            {
                // Any job of the system in the controller counts, whatever its key or type.
                if (Entities[i].Status == JobStatus.SentToController)
                {
                    LogManager.LogTechnical("DynamicKeyJobsService.AreThereJobsInControllerForDynamicKeys = TRUE");
                    return true;
                }
            }

            LogManager.LogTechnical("DynamicKeyJobsService.AreThereJobsInControllerForDynamicKeys = FALSE");
            return false;
        }

        /// <summary>
        /// The job of the key itself, bound to no cylinder (no auxiliary element, side None).
        /// </summary>
        public Job GetDynamicKeyJob(Int32 idSystem, Int32 idDynamicKey, JobType type, JobReason reason)
        {
            return GetDynamicKeyJob(idSystem, idDynamicKey, type, reason, 0, LockchartAccessSide.None);
        }

        public Job GetDynamicKeyJob(Int32 idSystem, Int32 idDynamicKey, JobType type, JobReason reason, Int32 idAuxElement, LockchartAccessSide cylinderSide)
        {
            LogManager.LogTechnical("DynamicKeyJobsService.AreThereJobsForDynamicKey");

            LoadDynamicKeyJobsBySystem(idSystem);

            Int32 count = Entities.Count;
            for (Int32 i = 0; i < count; i++)
            {
                // All five fields must match exactly; the first such job in cache order is
                // returned, or null when none does.
                if (Entities[i].IDElement == idDynamicKey)
                {
                    if (Entities[i].Type == type)
                    {
                        if (Entities[i].Reason == reason)
                        {
                            if (Entities[i].IDAuxElement == idAuxElement)
                            {
                                if (Entities[i].CylinderSide == cylinderSide)
                                {
                                    LogManager.LogTechnical("DynamicKeyJobsService.AreThereJobsForDynamicKey = TRUE");
                                    return Entities[i];
                                }
                            }
                        }
                    }
                }
            }

            LogManager.LogTechnical("DynamicKeyJobsService.AreThereJobsForDynamicKey = FALSE");
            return null;
        }

        public void DeleteJob(Job job)
        {
            LogManager.LogTechnical("DynamicKeyJobsService.DeleteJob");

            LoadDynamicKeyJobsBySystem(job.IDSystem);
            // Storage is changed first, then the cache and the counter; the job's ElectronicKey
            // must be set, since its ID selects the counter.
            Transceiver.DeleteJob(job);

            RemoveEntity(job);
            // This is decreased only for jobs that were counted. Automatic audit trail reads are
            // skipped, as they are when the job is created or loaded.
            if (job.Reason != JobReason.ReadAuditTrail || !job.ElectronicKey.AutomaticAT) DecreaseCountersWithJobs(job.ElectronicKey);

            LogManager.LogTechnical("DynamicKeyJobsService.DeleteJob END");

            // Refresh Jobs Notifications
            MessageManager.Process(new RefreshJobNotificationsMessage());
        }

        public void DeleteAccessesJobsByDynamicKey(Int32 idSystem, Int32 idDynamicKey)
        {
            LogManager.LogTechnical("DynamicKeyJobsService.DeleteAccessesJobsByDynamicKey");

            LoadDynamicKeyJobsBySystem(idSystem);
            // The transceiver is given only the system and key, while the loop below removes from
            // the cache just that key's Authorizations jobs.
            Transceiver.DeleteJobsByDynamicKey(idSystem, idDynamicKey);
            Int32 count = Entities.Count;
            List<Job> jobsToDelete = new List<Job>();
            // Matches are collected first and removed in a second loop, because removing from
            // Entities while indexing up to a fixed count would skip items and run past the end.
            for (Int32 i = 0; i < count; i++)
            {
                Job job = Entities[i];
                if (job.IDElement != idDynamicKey) continue;
                if (job.Type != JobType.Authorizations) continue;
                jobsToDelete.Add(job);
            }
            count = jobsToDelete.Count;
            for (int i = 0; i < count; i++)
            {
                Entities.Remove(jobsToDelete[i]);
                // Each removed job lowers its key's counter by one, whatever its reason.
                DecreaseCountersWithJobs(jobsToDelete[i].ElectronicKey);

            }
            // Refresh Jobs Notifications
            MessageManager.Process(new RefreshJobNotificationsMessage());

            LogManager.LogTechnical("DynamicKeyJobsService.DeleteAccessesJobsByDynamicKey END");
        }

        public Int32 CountDynamicKeysWithJobs(Int32 idSystem)
        {
            LogManager.LogTechnical("DynamicKeyJobsService.CountDynamicKeysWithJobs");

            LoadDynamicKeyJobsBySystem(idSystem);

            // Worked example: two counted jobs for key 7 and one for key 9 give {7:2, 9:1}, so 2;
            // deleting the job of key 9 removes its entry, giving 1.
            return m_DynamicKeyIDsWithJobs.Keys.Count;
        }

        public void Reset(Int32 idSystem)
        {
            // idSystem is not used; clearing DataLoaded makes the next public call reload for the
            // system it passes. The counters are cleared here because a load only adds to them.
            DataLoaded = false;
            ClearEntities();
            ClearDynamicKeysWithJobsDictionary();
        }

        public Job GetDynamicKeyJobByID(Int32 idSystem, Int32 idJob)
        {
            LoadDynamicKeyJobsBySystem(idSystem);
            // The lookup is done by the base class on the cached jobs, after the load.
            return GetByID(idJob);
        }

        // Private methods
        //##################################

        private void LoadDynamicKeyJobsBySystem(Int32 idSystem)
        {
            // Once loaded, the idSystem argument has no effect until Reset sets DataLoaded back to
            // false.
            if (DataLoaded) return;

            try
            {
                // LoadingData is cleared in finally even if the transceiver throws; DataLoaded is
                // set only after every job is added, so a failed load is tried again on the next
                // call.
                LoadingData = true;

                LogManager.LogTechnical("DynamicKeyJobsService.LoadDynamicKeyJobsBySystem: Calling limited dynamic key jobs transceiver");
                ObservableCollection<Job> jobs = Transceiver.GetDynamicKeyJobsBySystem(idSystem);

                LogManager.LogTechnical("DynamicKeyJobsService.LoadDynamicKeyJobsBySystem: Casting data from limited dynamic key jobs transceiver");
                Int32 count = jobs.Count;
                LogManager.LogTechnical("DynamicKeyJobsService.LoadDynamicKeyJobsBySystem: Retrieved " + count);

                // Only Entities is emptied here; the counters are emptied by Reset, so a reload
                // has to go through Reset for counts not to add up twice.
                ClearEntities();

                for (Int32 i = 0; i < count; i++)
                {
                    AddEntity(jobs[i]);
                    // AT Management: START
                    // AT Management Case 1: Program Audit Trail, don't need to increment internal counter.
                    // Case 2: Read Audit Trail, debe or not to increment
                    // We can add 1 job for each dynamic key
                    if (jobs[i].Reason == JobReason.ReadAuditTrail)
                    {
                        if (jobs[i].Reason != JobReason.ReadAuditTrail) continue;
                        if (jobs[i].ElectronicKey.AutomaticAT) continue;
                    }
                    // Reached for every job except ReadAuditTrail jobs whose key has AutomaticAT,
                    // the same rule CreateDynamicKeyJob and DeleteJob use.
                    IncreaseCountersWithJobs(jobs[i].ElectronicKey);
                    // AT Management: END
                }
                LogManager.LogTechnical("DynamicKeyJobsService.LoadDynamicKeyJobsBySystem END");
                DataLoaded = true;

            }
            finally
            {
                LoadingData = false;
            }
        }

        private void IncreaseCountersWithJobs(ElectronicKey dynamicKey)
        {
            Int32 dkId = dynamicKey.ID;

            int count;
            // The out value is not used; an existing entry is raised through the indexer, and a
            // key's first job creates its entry with 1.
            if (m_DynamicKeyIDsWithJobs.TryGetValue(dkId, out count))
            {
                m_DynamicKeyIDsWithJobs[dkId] += 1;
            }
            else
            {
                m_DynamicKeyIDsWithJobs.Add(dkId, 1);
            }
        }

        private void DecreaseCountersWithJobs(ElectronicKey dynamicKey)
        {
            Int32 dkId = dynamicKey.ID;

            int count;
            if (m_DynamicKeyIDsWithJobs.TryGetValue(dkId, out count))
            {
                // A count of 1 is removed rather than set to 0, keeping Keys.Count equal to the
                // keys with jobs; a key without an entry is left alone, so no count goes below 1.
                if (count > 1) m_DynamicKeyIDsWithJobs[dkId] -= 1;
                else m_DynamicKeyIDsWithJobs.Remove(dkId);
            }
        }

        private void ClearDynamicKeysWithJobsDictionary()
        {
            m_DynamicKeyIDsWithJobs.Clear();
        }
    }
}
