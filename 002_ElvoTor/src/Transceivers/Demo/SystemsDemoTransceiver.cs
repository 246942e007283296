using ElvoTor.DataModel;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Services.Interfaces;
using ElvoTor.Transceivers.DatabaseTransceivers;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace ElvoTor.Transceivers.Demo
{
    // @cond HIDDEN_SYMBOLS

    /// <summary>
    /// Transceiver responsible for receiving data from the database for the SystemData class in demo mode.
    /// </summary>
    public class SystemsDemoTransceiver : SystemsTransceiver, ISystemsTransceiver
    {
        /// <summary>
        /// The systems of the demo, kept in memory; the systems service loads them from here.
        /// </summary>
        private readonly List<SystemData> mSystems = new List<SystemData>();

        public SystemsDemoTransceiver() : base()
        {

        }

        /// <summary>
        /// Linear search over the service's systems using exact, case-sensitive string equality.
        /// The first match is returned, or null when none matches or systemNumber is null and no
        /// system has a null number.
        /// </summary>
        public SystemData GetSystemBySystemNumber(string systemNumber)
        {
            ObservableCollection<SystemData> systems = ServiceLocator.Current.GetService<ISystemsService>().GetSystems();

            int count = systems.Count;

            for (int i = 0; i < count; i++)
            {
                if (systems[i].SystemNumber == systemNumber)
                {
                    return systems[i];
                }
            }

            return null;
        }

        public ObservableCollection<SystemData> GetSystems()
        {
            return new ObservableCollection<SystemData>(mSystems);
        }

        public SystemData GetSystemByID(int idSystem)
        {
            return mSystems.FirstOrDefault(s => s.ID == idSystem);
        }

        /// <summary>
        /// The system gets a new ID, as the database gives it.
        /// </summary>
        public SystemData CreateSystem(SystemData system)
        {
            return CreateSystemExtended(base.CreateSystem(system));
        }

        /// <summary>
        /// The system keeps its ID.
        /// </summary>
        public SystemData CreateSystemExtended(SystemData system)
        {
            DeleteSystem(system.ID);
            mSystems.Add(system);
            return system;
        }

        public void DeleteSystem(int idSystem)
        {
            mSystems.RemoveAll(s => s.ID == idSystem);
        }

        /// <summary>
        /// Uses the same match rule as GetSystemBySystemNumber, so the two always agree for a given
        /// number.
        /// </summary>
        public bool ExistsSystemBySystemNumber(string systemNumber)
        {
            ObservableCollection<SystemData> systems = ServiceLocator.Current.GetService<ISystemsService>().GetSystems();

            int count = systems.Count;

            for (int i = 0; i < count; i++)
            {
                if (systems[i].SystemNumber == systemNumber)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// The version of the kept system with the number, as the XML import of a new system or a
        /// restore wrote it; 0 where no system has the number.
        /// </summary>
        public int GetSystemVersionBySystemNumber(string systemNumber)
        {
            return mSystems.Where(s => s.SystemNumber == systemNumber).Select(s => (int)s.Version).FirstOrDefault();
        }

    }

    // @endcond
}
