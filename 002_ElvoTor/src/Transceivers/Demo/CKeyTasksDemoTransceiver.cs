using ElvoTor.DataModel;
using ElvoTor.Transceivers.DatabaseTransceivers;
using ElvoTor.Transceivers.Interfaces;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace ElvoTor.Transceivers.Demo
{
    // @cond HIDDEN_SYMBOLS

    /// <summary>
    /// Transceiver responsible for the CKeyTask class in demo mode: keeps the C-Key tasks in
    /// memory; a job may have several, all under the job's ID.
    /// </summary>
    public class CKeyTasksDemoTransceiver : CKeyTasksTransceiver, ICKeyTasksTransceiver
    {
        private readonly List<CKeyTask> mCKeyTasks = new List<CKeyTask>();

        public CKeyTasksDemoTransceiver() : base()
        {

        }

        public CKeyTask CreateCKeyTask(CKeyTask cKeyTask)
        {
            mCKeyTasks.Add(cKeyTask);
            return cKeyTask;
        }

        public ObservableCollection<CKeyTask> GetCKeyTasksBySystem(int idSystem)
        {
            return new ObservableCollection<CKeyTask>(mCKeyTasks.Where(t => t.IDSystem == idSystem));
        }

        public ObservableCollection<CKeyTask> GetCKeyTasksByJob(int idSystem, int idJob)
        {
            return new ObservableCollection<CKeyTask>(mCKeyTasks.Where(t => t.IDSystem == idSystem && t.ID.IDJob == idJob));
        }

        public void DeleteCKeyTasksByJob(int idSystem, int idJob)
        {
            mCKeyTasks.RemoveAll(t => t.IDSystem == idSystem && t.ID.IDJob == idJob);
        }

        public void DeleteCKeyTasksBySystem(int idSystem)
        {
            mCKeyTasks.RemoveAll(t => t.IDSystem == idSystem);
        }
    }

    // @endcond
}
