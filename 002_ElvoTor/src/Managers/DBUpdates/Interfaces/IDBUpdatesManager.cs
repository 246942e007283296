using System.Collections.Generic;
using ElvoTor.Managers.Base;
using ElvoTor.Managers.DBUpdates.DataModel;

namespace ElvoTor.Managers.DBUpdates.Interfaces
{
    /// <summary>
    /// Definition of the DB updates manager
    /// </summary>
    public interface IDBUpdatesManager : IManagerBase
    {
        /// <summary>
        /// Check if the table of the DB updates applied exists
        /// </summary>
        bool CheckInfrastructure();

        /// <summary>
        /// Create the table of the DB updates applied
        /// </summary>
        void GenerateInfrastructure();

        /// <summary>
        /// Load the pending DB updates, sorted by ID
        /// </summary>
        List<DBUpdateInfo> LoadDBUpdatesInformation();

        /// <summary>
        /// Apply the DB updates in the order given
        /// </summary>
        /// <param name="dbUpdates">The DB updates</param>
        /// <param name="migration">If they are applied during a migration</param>
        void ApplyDBUpdates(List<DBUpdateInfo> dbUpdates, bool migration);
    }
}
