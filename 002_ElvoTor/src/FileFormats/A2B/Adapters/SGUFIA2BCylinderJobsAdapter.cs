/*
 * Turns each previous task list in an imported SGUFI data set into a cylinder job. It resolves the
 * old IDs the task list carries for the C-key, the key group or dynamic key, and the cylinder
 * through the lookup dictionaries in the adapter context. Save walks the previous task lists in
 * order and numbers jobs from 1. When some task list refers to a previous task list through
 * NumPrevTL, its job is marked pending and one CKeyTask is created per referring task list. An
 * unresolvable C-key or cylinder, or a type key other than a key group or dynamic key, throws and
 * stops the loop, and nothing here undoes jobs created in earlier iterations.
 */
using ElvoTor.CustomExceptions.CKeys;
using ElvoTor.CustomExceptions.Jobs;
using ElvoTor.DataModel;
using ElvoTor.DataModel.SubModel.Person;
using ElvoTor.FileFormats.A2B.Adapters.Base;
using ElvoTor.FileFormats.ELS.AdapterUtils;
using ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.PreviousTaskList;
using ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.TaskList;
using ElvoTor.Managers.Logs;
using ElvoTor.Managers.Logs.Generators.CustomIdentity;
using ElvoTor.Managers.Logs.LogBusinessDataModel;
using ElvoTor.Managers.Logs.LogBusinessMessages.SGUFI;
using ElvoTor.Managers.Logs.Types;
using ElvoTor.Services.Interfaces;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Types.Jobs;
using ElvoTor.Types.Keys;
using ElvoTor.Types.Lockchart;
using ElvoTor.UIModel.ViewProgressTasks;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.FileFormats.A2B.Adapters
{
    public class SGUFIA2BCylinderJobsAdapter : SGUFIA2BAdapterBase
    {
        #region Public Methods
        public SGUFIA2BCylinderJobsAdapter(SGUFIAdapterContext context)
            : base(context)
        {
        }

        public void Save()
        {
            // Job IDs are given in list order and advance only after a job is created, e.g. three
            // previous task lists yield jobs 1, 2 and 3.
            int reasonNr = 1;

            for (int prevTaskListsIdx = 0, prevTaskListsCount = AdapterContext.ImportedData.PreviousTaskLists.Count;
                prevTaskListsIdx < prevTaskListsCount;
                prevTaskListsIdx++)
            {
                SGUFISectionPrevTaskList_1_0 prevTaskList = AdapterContext.ImportedData.PreviousTaskLists[prevTaskListsIdx];
                int idPrevTaskList = prevTaskList.PID;
                // Evaluated before the job is built; when true, the job becomes Pending and its
                // tasks are generated further down.
                bool hasTasks = CheckTaskListsHasTasks(idPrevTaskList);
                Job job = new Job();

                CKey key = GetCKeyFromOldID(prevTaskList.PIDCKey);
                // A C-key old ID missing from the lookup aborts the whole import, reporting that
                // ID.
                if (key == null)
                {
                    throw new CKeysImportingInvalidDataException(prevTaskList.PIDCKey.ToString(), Language.FIELD_CKey, prevTaskList.PIDCKey.ToString());
                }

                job.IDSystem = AdapterContext.IDSystem;
                job.ID = reasonNr;
                job.IDCKey = key.ID;
                job.CreationDateTime = prevTaskList.DTSnd;

                // Type key 2 maps to KeyGroup and 3 to DynamicKey; 6 maps to Cylinder but is
                // rejected by the check below like any unknown value.
                JobElement taskType = GetTaskType(prevTaskList.TypeKey);
                if (taskType == JobElement.KeyGroup || taskType == JobElement.DynamicKey)
                {
                    // An auxiliary element that cannot be resolved is stored as 0 rather than
                    // raising an error.
                    job.IDAuxElement = GetTaskElement(taskType, prevTaskList.PIDKey);
                }
                else
                {
                    throw new JobsImportingInvalidDataException(prevTaskList.PID.ToString(), Language.FIELD_Job, prevTaskList.PID.ToString());
                }

                // The job is always attached to the cylinder, while the key group or dynamic key
                // is kept in IDAuxElement.
                job.ElementType = JobElement.Cylinder;
                bool cylinderExists = AdapterContext.ImportedData.Lookups.DictionaryOldIDCylinders.TryGetValue(prevTaskList.PIDCyl, out Cylinder cylinder);
                // An unknown cylinder ID aborts the import like other invalid job data.
                if (!cylinderExists)
                {
                    throw new JobsImportingInvalidDataException(prevTaskList.PID.ToString(), Language.FIELD_Job, prevTaskList.PID.ToString());
                }

                job.IDElement = cylinder.ID;

                // An EndX of 2 selects a Remove reason, and any other value selects an Add reason.
                job.Reason = GetJobReason(taskType, prevTaskList.EndX);
                job.Status = JobStatus.Planned;

                if (hasTasks)
                {
                    job.Status = JobStatus.Pending;
                    // GenerateTask receives job.ID before CreateJob is called, so the task rows
                    // reference the ID assigned above.
                    GenerateTask(idPrevTaskList, job.ID);
                }

                // Side 1 means side B; every other value, including 0, gives side A.
                if (prevTaskList.Side == 1)
                {
                    job.CylinderSide = LockchartAccessSide.B;
                }
                else
                {
                    job.CylinderSide = LockchartAccessSide.A;
                }

                if (job.ElementType == JobElement.None)
                {
                    throw new JobsImportingInvalidDataException(prevTaskList.PID.ToString(), Language.FIELD_Job, prevTaskList.PID.ToString());
                }

                job.TaskQty = 1;
                // Each listed element type maps to Authorizations, and other types leave Type at
                // its default.
                switch (job.ElementType)
                {
                    case JobElement.Cylinder:
                        job.Type = JobType.Authorizations;
                        break;
                    case JobElement.KeyGroup:
                        job.Type = JobType.Authorizations;
                        break;
                    case JobElement.DynamicKey:
                        job.Type = JobType.Authorizations;
                        break;
                    default:
                        break;
                }

                IJobsTransceiver jobsTransceiver = ServiceLocator.Current.GetService<IJobsTransceiver>();
                jobsTransceiver.CreateJob(job);

                reasonNr++;
                // Shared counter in the adapter context, raised only after CreateJob returns.
                AdapterContext.CreatedJobs++;
            }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Linear scan that returns true on the first task list whose NumPrevTL matches, and false
        /// for an empty list. It runs once per previous task list, so Save costs previous-list
        /// count times task-list count.
        /// </summary>
        private bool CheckTaskListsHasTasks(int idPrevTaskList)
        {
            for (int taskListsIdx = 0, taskListsCount = AdapterContext.ImportedData.TaskLists.Count; taskListsIdx < taskListsCount; taskListsIdx++)
            {
                if (AdapterContext.ImportedData.TaskLists[taskListsIdx].NumPrevTL == idPrevTaskList)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Creates one CKeyTask for every task list that references idPrevTaskList, carrying that
        /// list's TaskMark. Duplicates are not merged, so two matching task lists give two tasks
        /// for the same job.
        /// </summary>
        private void GenerateTask(int idPrevTaskList, int idJob)
        {
            for (int taskListsIdx = 0, taskListsCount = AdapterContext.ImportedData.TaskLists.Count; taskListsIdx < taskListsCount; taskListsIdx++)
            {
                SGUFISectionTaskList_1_0 taskList = AdapterContext.ImportedData.TaskLists[taskListsIdx];
                if (taskList.NumPrevTL == idPrevTaskList)
                {
                    CKeyTask task = new CKeyTask(AdapterContext.IDSystem, idJob, taskList.TaskMark);

                    ICKeyTasksTransceiver cKeyTasksTransceiver = ServiceLocator.Current.GetService<ICKeyTasksTransceiver>();
                    cKeyTasksTransceiver.CreateCKeyTask(task);
                }
            }
        }

        /// <summary>
        /// Returns null when the old ID is not in the lookup, since TryGetValue leaves the out
        /// value at its default.
        /// </summary>
        private CKey GetCKeyFromOldID(int pidCKey)
        {
            CKey cKey = null;
            AdapterContext.ImportedData.Lookups.DictionaryOldIDCKeys.TryGetValue(pidCKey, out cKey);
            return cKey;
        }

        /// <summary>
        /// Unlisted type keys, such as 1 or 4, give None.
        /// </summary>
        private JobElement GetTaskType(short typeKey)
        {
            switch (typeKey)
            {
                case 6:
                    return JobElement.Cylinder;
                case 2:
                    return JobElement.KeyGroup;
                case 3:
                    return JobElement.DynamicKey;
                default:
                    return JobElement.None;
            }
        }

        /// <summary>
        /// Dynamic keys resolve through the electronic-key lookup, and key groups resolve through
        /// the service by external ID, which is the old key ID as a string (42 becomes "42").
        /// Returns 0 when nothing matches or the element is of another type.
        /// </summary>
        private int GetTaskElement(JobElement taskElement, int pidKey)
        {
            if (taskElement == JobElement.DynamicKey)
            {
                if (AdapterContext.ImportedData.Lookups.DictionaryOldIDElectronicKeys.TryGetValue(pidKey, out ElectronicKey key))
                {
                    return key.ID;
                }
            }

            if (taskElement == JobElement.KeyGroup)
            {
                IKeyGroupsService keyGroupsService = ServiceLocator.Current.GetService<IKeyGroupsService>();
                KeyGroup keyGroup = keyGroupsService.GetKeyGroupByExternalID(AdapterContext.IDSystem, pidKey.ToString());
                if (keyGroup != null)
                {
                    return keyGroup.ID;
                }
            }

            return 0;
        }

        /// <summary>
        /// Only DynamicKey gives electronic-key reasons, and every other element falls to the
        /// key-group reasons. For example, (DynamicKey, 2) gives RemoveElectronicKeyPermission and
        /// (KeyGroup, 1) gives AddKeyGroupPermission.
        /// </summary>
        private JobReason GetJobReason(JobElement taskElement, int editType)
        {
            if (taskElement == JobElement.DynamicKey)
            {
                if (editType == 2)
                {
                    return JobReason.RemoveElectronicKeyPermission;
                }

                return JobReason.AddElectronicKeyPermission;
            }

            if (editType == 2)
            {
                return JobReason.RemoveKeyGroupPermission;
            }

            return JobReason.AddKeyGroupPermission;
        }
        #endregion
    }
}
