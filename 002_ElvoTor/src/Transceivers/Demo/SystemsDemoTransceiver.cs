using ElvoTor.DataModel;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Services.Interfaces;
using ElvoTor.Transceivers.DatabaseTransceivers;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Utils.DependencyInjection;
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
            // Returns the service's collection itself, so changes a caller makes to it are seen by
            // the service.
            return ServiceLocator.Current.GetService<ISystemsService>().GetSystems();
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

    }

    // @endcond
}
