using ElvoTor.DataModel;
using System.Collections.ObjectModel;

namespace ElvoTor.Transceivers.Interfaces
{
    /// <summary>
    /// Programming jobs of the cylinders and the dynamic keys of a system.
    /// </summary>
    public interface IJobsTransceiver
    {
        Job CreateJob(Job job);
        void UpdateJob(Job job);
        void DeleteJob(Job job);
        void DeleteJobsByDynamicKey(int idSystem, int idDynamicKey);
        void DeleteJobsBySystem(int idSystem);
        ObservableCollection<Job> GetCylinderJobsBySystem(int idSystem);
        ObservableCollection<Job> GetDynamicKeyJobsBySystem(int idSystem);
    }
}
