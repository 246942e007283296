namespace ElvoTor.Services.Interfaces
{
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using ElvoTor.DataModel;
    using ElvoTor.Services.Base;

    /// <summary>
    /// ICKeyTasksService
    /// </summary>
    public interface ICKeyTasksService
    {
        /// <summary>
        /// Gets or sets a value indicating whether DataLoaded
        /// </summary>
        bool DataLoaded { get; set; }

        /// <summary>
        /// GetCKeyTasksBySystem
        /// </summary>
        /// <param name="idSystem">The idSystem<see cref="int"/></param>
        /// <returns>The <see cref="ObservableCollection{CKeyTask}"/></returns>
        ObservableCollection<CKeyTask> GetCKeyTasksBySystem(int idSystem);

        /// <summary>
        /// GetCKeyTasksByJob
        /// </summary>
        /// <param name="job">The job<see cref="Job"/></param>
        /// <returns>The <see cref="List{CKeyTask}"/></returns>
        List<CKeyTask> GetCKeyTasksByJob(Job job);

        /// <summary>
        /// The CreateCKeyTask
        /// </summary>
        /// <param name="cKeyTask">The cKeyTask <see cref="CKeyTask"/></param>
        void CreateCKeyTask(CKeyTask cKeyTask);

        /// <summary>
        /// The DeleteCKeyTasksByJob
        /// </summary>
        /// <param name="job">The job<see cref="Job"/></param>
        void DeleteCKeyTasksByJob(Job job);

        /// <summary>
        /// Resets this instance
        /// </summary>
        void Reset(int idSystem);
    }
}
