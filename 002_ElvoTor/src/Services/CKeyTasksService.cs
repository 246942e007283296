using System.Collections.Generic;
using System.Linq;

using System.Collections.ObjectModel;
using ElvoTor.DataModel;
using ElvoTor.DataModel.CKeyTasks;

using ElvoTor.Types.UI;

using ElvoTor.Transceivers.Interfaces;

using ElvoTor.Services.Interfaces;
using ElvoTor.Services.Base;


using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.Services
{
    /// <summary>
    /// CKeyTasks service
    /// </summary>
    public class CKeyTasksService : DataServiceBase<CKeyTask, CKeyTaskID>, ICKeyTasksService
    {
        #region Private declarations

        /// <summary>
        /// The Transceiver
        /// </summary>
        ICKeyTasksTransceiver _transceiver;


        /// <summary>
        /// Stores all CKeyTasks by job
        /// </summary>
        private Dictionary<int, List<CKeyTask>> _cKeyTasksByJob = new Dictionary<int, List<CKeyTask>>(); 


        #endregion
        #region Constructor

        /// <summary>
        /// Holds all CKeyTasks of one system plus a per-job index over the same objects.
        /// </summary>
        public CKeyTasksService() : base(ListEntityType.CKeyTasks)
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the transceiver
        /// </summary>
        private ICKeyTasksTransceiver Transceiver
        {
            get { return _transceiver ?? (_transceiver = ServiceLocator.Current.GetService<ICKeyTasksTransceiver>()); }
        }


        #endregion

        #region Methods



        /// <summary>
        /// Gets the CKeyTasks by system
        /// </summary>
        public ObservableCollection<CKeyTask> GetCKeyTasksBySystem(int idSystem)
        {
            // Loads only once; a later call with another system ID still returns the first
            // system's tasks until Reset.
            LoadCKeyTasksBySystem(idSystem);

            return Entities;
        }

        /// <summary>
        /// Gets the CKeyTasks for the job
        /// </summary>
        /// <param name="job"></param>
        /// <returns></returns>
        public List<CKeyTask> GetCKeyTasksByJob(Job job)
        {
            LoadCKeyTasksBySystem(job.IDSystem);

            List<CKeyTask> cKeyTasksByJob;

            // Returns null, not an empty list, for a job with no tasks.
            _cKeyTasksByJob.TryGetValue(job.ID, out cKeyTasksByJob);

            return cKeyTasksByJob;
        }



        /// <summary>
        /// Create CKeyTask
        /// </summary>
        public void CreateCKeyTask(CKeyTask cKeyTask)
        {
            LogManager.LogTechnical(CultureService.GetTranslation(1000420));

            // Load if not yet loaded
            LoadCKeyTasksBySystem(cKeyTask.IDSystem);

            // The cache and job index are updated before the database call, so a failing create
            // leaves the task cached.
            AddEntity(cKeyTask);
            AddItemToKeyItemTaskByJob(cKeyTask);

            Transceiver.CreateCKeyTask(cKeyTask);
        }


        /// <summary>
        /// Deletes all CKeyTasks by job
        /// </summary>
        /// <param name="job"></param>
        public void DeleteCKeyTasksByJob(Job job)
        {
            LogManager.LogTechnical(CultureService.GetTranslation(1000421));

            // Load if not yet loaded
            LoadCKeyTasksBySystem(job.IDSystem);

            List<CKeyTask> cKeyTasksByJob = GetCKeyTasksByJob(job);

            // A job without cached tasks needs neither a database nor a list delete.
            if (cKeyTasksByJob == null)
            {
                return;
            }


            // Delete the CKeyTasks in the database
            Transceiver.DeleteCKeyTasksByJob(job.IDSystem, job.ID);

            // Also delete them in the list
            int cKeyTaskCount = cKeyTasksByJob.Count;
            for (int i = 0; i < cKeyTaskCount; i++)
            {
                CKeyTask cKeyTask = cKeyTasksByJob[i];

                // Removed by reference, which works because the job index holds the same objects
                // as the entity list.
                RemoveEntity(cKeyTask);
            }

            // Clear from CKeyTasksByJob
            _cKeyTasksByJob.Remove(job.ID);
        }




        /// <summary>
        /// Resets the service
        /// </summary>
        /// <param name="idSystem"></param>
        public void Reset(int idSystem)
        {
            // The job index is not cleared here; the next load clears it before refilling.
            DataLoaded = false;
            ClearEntities();
        }

        #endregion

        #region Private

        /// <summary>
        /// Loads the CKeyTasks by system
        /// </summary>
        /// <param name="idSystem">The ID of the system</param>
        private void LoadCKeyTasksBySystem(int idSystem)
        {
            if (DataLoaded)
            {
                return;
            }

            // No catch: a failed fetch propagates to the caller and DataLoaded stays false.
            try
            {
                LoadingData = true;

                // Get the actual item
                ObservableCollection<CKeyTask> cKeyTasks = Transceiver.GetCKeyTasksBySystem(idSystem);
                int cKeyTasksCount = cKeyTasks.Count;

                LogManager.LogTechnical(CultureService.GetTranslation(1000433) + cKeyTasksCount);

                // Extract the results
                ClearEntities();
                // Cleared with the entity list so the index never keeps tasks that are no longer
                // listed.
                _cKeyTasksByJob.Clear();

                for (int i = 0; i < cKeyTasksCount; i++)
                {
                    AddEntity(cKeyTasks[i]);

                    AddItemToKeyItemTaskByJob(cKeyTasks[i]);
                }

                DataLoaded = true;
            }
            finally
            {
                LoadingData = false;
            }
        }

        /// <summary>
        /// Adds an item to the _cKeyTasksByJob
        /// </summary>
        /// <param name="cKeyTask"></param>
        private void AddItemToKeyItemTaskByJob(CKeyTask cKeyTask)
        {
            List<CKeyTask> cKeyTasksOfJob;

            // Creates the job's list on the first task for that job ID; later tasks are appended.
            if (!_cKeyTasksByJob.TryGetValue(cKeyTask.ID.IDJob, out cKeyTasksOfJob))
            {
                // Create  a new list and add
                cKeyTasksOfJob = new List<CKeyTask>();
                cKeyTasksOfJob.Add(cKeyTask);

                _cKeyTasksByJob.Add(cKeyTask.ID.IDJob, cKeyTasksOfJob);
            }
            else
            {
                cKeyTasksOfJob.Add(cKeyTask);
            }
        }

        #endregion








    }
}
