/*
 * Keeps the cylinder groups of one system in an in-memory cache, loaded from the cylinder groups
 * transceiver on first use and served from Entities afterwards. The loaded flag is not tied to a
 * system: once DataLoaded is set, calls with another idSystem still get the groups already cached
 * until Reset is called. Create, update and delete change both the cache and the transceiver,
 * while name checks and counts use only the cache. Position shifts are split into a storage call
 * and a separate in-memory call, and callers run both to keep them in step.
 */
using ElvoTor.Utils;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.DataModel;
using ElvoTor.Services.Base;
using ElvoTor.Services.Interfaces;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Types.UI;
using System.Collections.ObjectModel;

namespace ElvoTor.Services
{
    public class CylinderGroupsService : DataServiceBase<CylinderGroup, int>, ICylinderGroupsService
    {
        #region Fields

        /// <summary>
        /// Filled on first use of the Transceiver property.
        /// </summary>
        private ICylinderGroupsTransceiver _transceiver;

        #endregion

        #region Constructors

        /// <summary>
        /// Registers this service's list type with DataServiceBase, which owns Entities, DataLoaded
        /// and LoadingData.
        /// </summary>
        public CylinderGroupsService()
            : base(ListEntityType.CylinderGroups)
            {}

        #endregion

        #region Properties

        private ICylinderGroupsTransceiver Transceiver
        {
            get
            {
                // Resolved from the service locator once; later calls reuse the field.
                _transceiver = _transceiver ?? ServiceLocator.Current.GetService<ICylinderGroupsTransceiver>();
                return _transceiver;
            }
        }
        #endregion

        #region ICylinderGroupsService

        /// <summary>
        /// Gets the cylinder groups by system.
        /// </summary>
        /// <param name="idSystem">The id system.</param>
        /// <returns>ObservableCollection&lt;CylinderGroup&gt;.</returns>
        public  ObservableCollection<CylinderGroup> GetCylinderGroupsBySystem(int idSystem)
        {
            // idSystem matters only on the first load; later calls return the cache whatever
            // system is passed.
            LoadDataIfNeeded(idSystem);
            return this.Entities;
        }

        /// <summary>
        /// Councts the cylinder groups.
        /// </summary>
        /// <param name="idSystem">The id system.</param>
        /// <returns>System.Int32.</returns>
        public int CountCylinderGroups(int idSystem)
        {
            LoadDataIfNeeded(idSystem);
            return this.Entities.Count;
        }

        /// <summary>
        /// Updates the cylinder group.
        /// </summary>
        /// <param name="cylinderGroup">The cylinder group.</param>
        public void UpdateCylinderGroup(CylinderGroup cylinderGroup)
        {
            LogManager.LogTechnical("Start CylinderGroupsService_UpdateCylinderGroup");
            // The group's own IDSystem picks the system to load when the cache is empty.
            LoadDataIfNeeded(cylinderGroup.IDSystem);

            for (int i = 0; i < Entities.Count; i++)
            {
                if (Entities[i].ID == cylinderGroup.ID)
                {
                    Entities[i] = cylinderGroup;
                    RemoveEntity(cylinderGroup);
                    AddEntity(cylinderGroup);
                }
            }

            // The transceiver is called whether or not a cached group with the same ID was found.
            Transceiver.UpdateCylinderGroup(cylinderGroup);

            LogManager.LogTechnical("CylinderGroupsService_UpdateCylinderGroup End");
        }

        /// <summary>
        /// Gets the cylinder group by ID.
        /// </summary>
        /// <param name="idSystem">The id system.</param>
        /// <param name="idCylinderGroup">The id cylinder group.</param>
        /// <returns>CylinderGroup.</returns>
        public CylinderGroup GetCylinderGroupByID(int idSystem, int idCylinderGroup)
        {
            LoadDataIfNeeded(idSystem);
            // idSystem is used only to load; the lookup by group ID is done by the base GetByID.
            return GetByID(idCylinderGroup);
        }

        /// <summary>
        /// Creates the cylinder group.
        /// </summary>
        /// <param name="cylinderGroup">The cylinder group.</param>
        public void CreateCylinderGroup(CylinderGroup cylinderGroup)
        {
            LogManager.LogTechnical("Start CylinderGroupsService_CreateCylinderGroup");

            LoadDataIfNeeded(cylinderGroup.IDSystem);

            // Added to the cache before the transceiver call, so if that call throws the group
            // stays in the cache without being stored.
            AddEntity(cylinderGroup);

            LogManager.LogTechnical("CylinderGroupsService_CreateCylinderGroup AddEntity(cylinderGroup) End");

            Transceiver.CreateCylinderGroup(cylinderGroup);

            LogManager.LogTechnical("CylinderGroupsService_CreateCylinderGroup End");
        }

        /// <summary>
        /// Deletes the cylinder group.
        /// </summary>
        /// <param name="cylinderGroup">The cylinder group.</param>
        public void DeleteCylinderGroup(CylinderGroup cylinderGroup)
        {
            LogManager.LogTechnical("Start CylinderGroupsService_DeleteCylinderGroup");
            LoadDataIfNeeded(cylinderGroup.IDSystem);

            // Removed from the cache first, so a failing transceiver call leaves storage and cache
            // out of step.
            RemoveEntity(cylinderGroup);

            LogManager.LogTechnical("CylinderGroupsService_DeleteCylinderGroup RemoveEntity End");

            Transceiver.DeleteCylinderGroup(cylinderGroup);

            LogManager.LogTechnical("CylinderGroupsService_DeleteCylinderGroup End");
        }

        /// <summary>
        /// Ares the there cylinder groups with name.
        /// </summary>
        /// <param name="idSystem">The id system.</param>
        /// <param name="nameToCheck">The name to check.</param>
        /// <returns><c>true</c> if a cylinder group has this name, <c>false</c> otherwise.</returns>
        public bool ExistsCylinderGroupName(int idSystem, string nameToCheck)
        {
            LogManager.LogTechnical("CylinderGroupsService_AreThereCylinderGroupsWithName");
            LoadDataIfNeeded(idSystem);

            int cylinderGroupCount = Entities.Count;
            for (int i = 0; i < cylinderGroupCount; ++i)
            {
                // Names compare after trimming trailing whitespace and upper-casing with invariant
                // culture, so "Main " equals "main" but " main" does not; a null Name or
                // nameToCheck throws.
                if (Entities[i].Name.TrimEnd().ToUpperInvariant() == nameToCheck.TrimEnd().ToUpperInvariant())
                {
                    return true;
                }
            }

            return false;
        }

        public bool ExistsCylinderGroupName(CylinderGroup cylinderGroup, string nameToCheck)
        {
            LogManager.LogTechnical("CylinderGroupsService_AreThereCylinderGroupsWithName");
            LoadDataIfNeeded(cylinderGroup.IDSystem);

            int cylinderGroupCount = Entities.Count;
            for (int i = 0; i < cylinderGroupCount; ++i)
            {
                CylinderGroup cylinderGroupToCheck = Entities[i];

                //discard this cylinder group
                if (cylinderGroup.ID != cylinderGroupToCheck.ID)
                {
                    // Same comparison as the other overload; because the group's own ID is
                    // skipped, keeping its current name is not reported as a clash.
                    if (cylinderGroupToCheck.Name.TrimEnd().ToUpperInvariant() == nameToCheck.TrimEnd().ToUpperInvariant())
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Moves the cylinder group positions.
        /// </summary>
        /// <param name="idSystem">The id system.</param>
        /// <param name="fromPosition">From position.</param>
        /// <param name="offset">The offset.</param>
        public void MoveCylinderGroupPositionsInDB(int idSystem, int fromPosition, int offset)
        {
            LogManager.LogTechnical("CylinderGroupsService_MoveCylinderGroupPositions");

            LogManager.LogTechnical("From position" + fromPosition.ToString() + " Offset: " + offset.ToString());

            LogManager.LogTechnical("CylinderGroupsService_MoveCylinderGroupPositions");

            // Only storage is shifted; cached positions stay as they are until
            // MoveCylinderGroupPositionsInMemory is called or the cache is reloaded.
            Transceiver.MoveCylinderGroupPositions(idSystem, fromPosition, offset);

            LogManager.LogTechnical("CylinderGroupsService_MoveCylinderGroupPositions End");
        }

        /// <summary>
        /// Moves the cylinder group positions in the local collection
        /// </summary>
        /// <param name="idSystem"></param>
        /// <param name="fromPosition">From position.</param>
        /// <param name="offset">The offset.</param>
        public void MoveCylinderGroupPositionsInMemory(int idSystem, int fromPosition, int offset)
        {
            LogManager.LogTechnical("Start CylinderGroupsService_MoveCylinderGroupPositionsInMemory");

            LogManager.LogTechnical("From position" + fromPosition.ToString() + " Offset: " + offset.ToString());

            // Works on whatever is cached without loading first, so on an empty cache nothing
            // changes.
            int groupCount = Entities.Count;
            for (int i = 0; i < groupCount; ++i)
            {
                // Every group at or after fromPosition moves by offset: positions 1, 2, 3 with
                // fromPosition 2 and offset 1 become 1, 3, 4, and offset -1 would give 1, 1, 2.
                if (Entities[i].Position >= fromPosition)
                {
                    Entities[i].Position += offset;
                }
            }
            LogManager.LogTechnical("CylinderGroupsService_MoveCylinderGroupPositionsInMemory End");
        }

        /// <summary>
        /// Resets this instance.
        /// </summary>
        public void Reset(int idSystem, bool forceReload)
        {
            // With forceReload the cache is reloaded for idSystem right away, LoadDataIfNeeded
            // clearing it first; otherwise it is only emptied and reloads on the next call.
            DataLoaded = false;

            if (forceReload)
            {
                LoadDataIfNeeded(idSystem);
            }
            else
            {
                ClearEntities();
            }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Loads the data if needed.
        /// </summary>
        private void LoadDataIfNeeded(int idSystem)
        {
            //check if the cylinder groups collection is already loaded
            if (DataLoaded)
            {
                return;
            }

            try
            {
                // LoadingData is cleared in finally even when the transceiver throws; DataLoaded
                // then stays false and the next call retries the load.
                LoadingData = true;

                LogManager.LogTechnical("CylinderGroupsService_GetCylindersGroupsData");
                ObservableCollection<CylinderGroup> cylinderGroups = Transceiver.GetCylinderGroupsBySystem(idSystem);


                LogManager.LogTechnical("CylinderGroupsService_GetCylindersGroupsData End");

                int cylinderGroupCount = cylinderGroups.Count;
                LogManager.LogTechnical("CylinderGroupsService LoadDataIfNeeded: Nr CylinderGroups:" + cylinderGroupCount.ToString());

                // Cleared before refilling so a reload does not duplicate groups.
                ClearEntities();
                for (int i = 0; i < cylinderGroupCount; i++)
                {
                    AddEntity(cylinderGroups[i]);
                }


                LogManager.LogTechnical("CylinderGroupsService LoadDataIfNeeded End");

                // Set once for the cache, not per system; only Reset clears it.
                DataLoaded = true;
            }
            finally
            {
                LoadingData = false;
            }
        }

        #endregion
    }
}
