/*
 * Stores and reads C-Key tasks, which can be fetched or deleted for a whole system or for one job
 * given by system and job ID. Only create returns an object.
 */
using ElvoTor.DataModel;
using System.Collections.ObjectModel;

namespace ElvoTor.Transceivers.Interfaces
{
    /// <summary>
    /// Tasks of the C-Keys that carry programming jobs.
    /// </summary>
    public interface ICKeyTasksTransceiver
    {
        CKeyTask CreateCKeyTask(CKeyTask cKeyTask);
        ObservableCollection<CKeyTask> GetCKeyTasksBySystem(int idSystem);
        ObservableCollection<CKeyTask> GetCKeyTasksByJob(int idSystem, int idJob);
        void DeleteCKeyTasksByJob(int idSystem, int idJob);
        void DeleteCKeyTasksBySystem(int idSystem);
    }
}
