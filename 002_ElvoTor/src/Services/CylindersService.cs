using ElvoTor.DataModel;
using ElvoTor.Services.Base;
using ElvoTor.Services.Interfaces;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Types.UI;
using ElvoTor.UIModel.EntityStructures;
using ElvoTor.Utils.DependencyInjection;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace ElvoTor.Services { 
    /// <summary>
    /// Keeps the cylinders of one system in memory, with lookups by AccessesIndex and by
    /// IDCylinderGroup. Every write path must keep the entity list and both indexes in step.
    /// </summary>
    public class CylindersService : DataServiceBase<Cylinder, int>, ICylindersService
    {
        #region Private 

        #region Transceivers

        private ICylindersTransceiver _transceiver;
        private ICylindersTransceiver Transceiver
        {
            get
            {
                if (_transceiver == null)
                    _transceiver = ServiceLocator.Current.GetService<ICylindersTransceiver>();

                return _transceiver;
            }
        }

        #endregion Transceivers

        #region Classes and variables

        private Dictionary<int,Cylinder> _cylindersByAccessesIndex = new Dictionary<int,Cylinder>();
        private ChildItemIndex<int,int,Cylinder> _cylindersByCylinderGroup = new ChildItemIndex<int, int, Cylinder>();

        #endregion Classes and variables

        #region Methods

        /// <summary>
        /// Loads all Cylinders by System (if not already loaded) 
        /// </summary>
        /// <param name="idSystem"></param>
        private void loadDataBySystem(int idSystem)
        {
            // Once loaded, the cache is never refreshed here, even if idSystem differs from the
            // system that was loaded. Only Reset clears DataLoaded, so a second system needs
            // Reset(idSystem, true) first.
            if (DataLoaded)
                return;

            try
            {
                LoadingData = true;

                ObservableCollection<Cylinder> dbData = Transceiver.GetCylindersBySystem(idSystem);
                int countData = dbData.Count;

                // The entity list and both indexes are cleared together so the three never
                // disagree. Dictionary.Add throws on a repeated AccessesIndex, which leaves the
                // cache part-filled with DataLoaded still false.
                ClearEntities();
                _cylindersByAccessesIndex.Clear();
                _cylindersByCylinderGroup.Clear();

                for (int i = 0; i < countData; i++)
                {
                    AddEntity(dbData[i]);
                    _cylindersByAccessesIndex.Add(dbData[i].AccessesIndex, dbData[i]);
                    _cylindersByCylinderGroup.AddChildItem(dbData[i].IDCylinderGroup, dbData[i].ID, dbData[i]);
                }
                DataLoaded = true;
            }
            finally
            {
                // Reset in finally so a failed fetch does not leave the service stuck reporting
                // that it is loading.
                LoadingData = false;
            }
        }

        #endregion Methods

        #endregion Private 

        #region Public

        #region Construction / Destruction

        public CylindersService()
            : base(ListEntityType.Cylinders)
        {
        }

        #endregion Construction / Destruction

        #region Interface methods

        /// <summary>
        /// Count all Cylinders for a System
        /// </summary>
        /// <param name="idSystem"></param>
        /// <returns></returns>
        public int CountCylinders(int idSystem)
        {
            loadDataBySystem(idSystem);
            return Entities.Count;
        }

        /// <summary>
        /// Get all Cylinders for a System 
        /// </summary>
        /// <param name="idSystem"></param>
        /// <returns></returns>
        public ObservableCollection<Cylinder> GetCylindersBySystem(int idSystem)
        {
            loadDataBySystem(idSystem);
            return new ObservableCollection<Cylinder>(Entities.Where(x => x.IDSystem == idSystem));
        }

        /// <summary>
        /// Create a cylinder 
        /// </summary>
        /// <param name="cylinder"></param>
        public void CreateCylinder(Cylinder cylinder)
        {
            Transceiver.CreateCylinder(cylinder);

            // When nothing is cached yet, a full reload already picks up the row just created.
            // Adding it by hand as well would duplicate it and make Dictionary.Add throw.
            if (DataLoaded == false)
            {
                loadDataBySystem(cylinder.IDSystem);
                return;
            }

            // The cylinder must already carry its ID and AccessesIndex at this point. A duplicate
            // AccessesIndex throws after the database row has been written.
            AddEntity(cylinder);
            _cylindersByAccessesIndex.Add(cylinder.AccessesIndex, cylinder);
            _cylindersByCylinderGroup.AddChildItem(cylinder.IDCylinderGroup, cylinder.ID, cylinder);
        }

        /// <summary>
        /// Update a cylinder (by ID)
        /// </summary>
        /// <param name="cylinder"></param>
        public void UpdateCylinder(Cylinder cylinder)
        {
            loadDataBySystem(cylinder.IDSystem);
            Transceiver.UpdateCylinder(cylinder);
        }

        /// <summary>
        /// Delete a cylinder (by ID)
        /// </summary>
        /// <param name="cylinder"></param>
        public void DeleteCylinder(Cylinder cylinder)
        {
            // The cache is cleared before the database call. If the transceiver throws, the
            // cylinder is gone from memory but still stored.
            RemoveEntity(cylinder);
            _cylindersByAccessesIndex.Remove(cylinder.AccessesIndex);
            _cylindersByCylinderGroup.RemoveChildren(cylinder.IDCylinderGroup, cylinder.ID);
            Transceiver.DeleteCylinder(cylinder);
        }

        /// <summary>
        /// Remove a Cylinder from system memory
        /// </summary>
        /// <param name="cylinder"></param>
        public void RemoveCylinderFromMemory(Cylinder cylinder)
        {
            RemoveEntity(cylinder);
            _cylindersByAccessesIndex.Remove(cylinder.AccessesIndex);
            _cylindersByCylinderGroup.RemoveChildren(cylinder.IDCylinderGroup, cylinder.ID);
        }

        /// <summary>
        /// Move Cylinder  Positions All down in the DB
        /// </summary>
        /// <param name="idSystem"></param>
        /// <param name="fromPosition"></param>
        /// <param name="offset"></param>
        public void MoveCylinderPositionsInDB(int idSystem, int fromPosition, int offset)
        {
            LogManager.LogTechnical("Moving Cylinders from positions >= " + fromPosition.ToString() + " with offset:" + offset.ToString() );
            Transceiver.MoveCylinderPositions(idSystem, fromPosition, offset); 
        }

        /// <summary>
        /// Move Cylinder Positions in Memory
        /// </summary>
        /// <param name="idSystem"></param>
        /// <param name="fromPosition"></param>
        /// <param name="offset"></param>
        public void MoveCylinderPositionsInMemory(int idSystem, int fromPosition, int offset)
        {
            LogManager.LogTechnical("Moving Cylinders from positions >= " + fromPosition.ToString() + " with offset:" + offset.ToString());

            Cylinder cylinderReference;
            int countCylinders = Entities.Count;
 
            for (int i = 0; i < countCylinders; i++)
            {
                cylinderReference = Entities[i];
                // Shifts every cylinder at or above fromPosition. For example, fromPosition 5 and
                // offset 1 turn positions 5,6,7 into 6,7,8 and leave 4 as it is. A negative offset
                // shifts them down. idSystem is not used, so only the loaded system is affected.
                if (cylinderReference.Position >= fromPosition)
                    cylinderReference.Position = cylinderReference.Position + offset; 
            }
        }

        /// <summary>
        /// Move Cylinder Positions in the DB (positions up to fromPosition)
        /// </summary>
        /// <param name="idSystem"></param>
        /// <param name="fromPosition"></param>
        /// <param name="offset"></param>
        public void MoveCylinderPositionsInDBInversed(int idSystem, int fromPosition, int offset)
        {
            LogManager.LogTechnical("Moving Cylinders from positions <= " + fromPosition.ToString() + " with offset:" + offset.ToString());
            Transceiver.MoveCylinderPositionsInversed(idSystem, fromPosition, offset);
        }

        /// <summary>
        /// Get a cylinder 
        /// </summary>
        /// <param name="idSystem"></param>
        /// <param name="idCylinder"></param>
        public Cylinder GetCylinderByID(int idSystem, int idCylinder)
        {
            loadDataBySystem(idSystem);
            return GetByID(idCylinder);
        }

        /// <summary>
        /// Get Cylinder by CliqUID and Cliqgroup
        /// </summary>
        /// <param name="idSystem"></param>
        /// <param name="cliqGroup"></param>
        /// <param name="cliqUID"></param>
        /// <returns></returns>
        public Cylinder GetCylinderByCLIQIdentity(int idSystem, int cliqGroup, int cliqUID)
        {
            loadDataBySystem(idSystem);
            int count = Entities.Count;
            for (int i = 0; i < count; i++)
            {
                Cylinder cylinder = Entities[i];
                // cliqUID selects which group slot is compared: 1 uses CLIQGroupA, 2 uses
                // CLIQGroupB. A slot value of 0 counts as unset and never matches. Any other
                // cliqUID always gives null.
                if (cliqUID == 1)
                {
                    if (cylinder.CLIQGroupA == 0)
                        continue;
                    if (cylinder.CLIQGroupA != cliqGroup)
                        continue;
                    return cylinder;
                }
               
                else if(cliqUID==2)
                {
                    if (cylinder.CLIQGroupB == 0)
                        continue;
                    if (cylinder.CLIQGroupB == cliqGroup)
                        return cylinder;
                }
            }

            return null; 
        }

        /// <summary>
        /// Fatche Cylinder by External ID   
        /// </summary>
        /// <returns></returns>
        public Cylinder GetCylinderByExternalID(int idSystem, string externalID)
        {
            loadDataBySystem(idSystem);
            int count = Entities.Count;
            for (int i = 0; i < count; i++)
            {
                Cylinder cylinder = Entities[i];
                // Ordinal string equality, so a null externalID matches only a cylinder whose
                // IDExternal is null. The first match wins.
                if (cylinder.IDExternal == externalID)
                    return cylinder;
            }

            return null; 
        }

        /// <summary>
        /// Chnage the parent CylinderGroup of the specified cylinder 
        /// </summary>
        /// <param name="idSystem"></param>
        /// <param name="cylinder"></param>
        /// <param name="fromIDCylinderGroup"></param>
        /// <param name="toIDCylinderGroup"></param>
        public void ChangeParentCylinderGroup(int idSystem, Cylinder cylinder, int fromIDCylinderGroup, int toIDCylinderGroup)
        {
            loadDataBySystem(cylinder.IDSystem);
            // Only the group index is moved here. The caller is expected to have set
            // cylinder.IDCylinderGroup to toIDCylinderGroup already, because that object is what
            // gets persisted.
            _cylindersByCylinderGroup.RemoveChildren(fromIDCylinderGroup, cylinder.ID);
            _cylindersByCylinderGroup.AddChildItem(toIDCylinderGroup, cylinder.ID, cylinder);
            Transceiver.UpdateCylinder(cylinder);

        }

        /// <summary>
        /// Get Cylinders By Cylinder Group 
        /// </summary>
        /// <param name="cylinderGroup"></param>
        /// <returns></returns>
        public ObservableCollection<Cylinder> GetCylindersByCylinderGroup(CylinderGroup cylinderGroup)
        {
            loadDataBySystem(cylinderGroup.IDSystem);
            return _cylindersByCylinderGroup.GetChildren(cylinderGroup.ID);
        }

        /// <summary>
        /// Check if a cylinder is member of a Cylinder Group
        /// </summary>
        /// <param name="idSystem"></param>
        /// <param name="idCylinder"></param>
        /// <param name="idCylinderGroup"></param>
        /// <returns></returns>
        public bool WasCylinderAssignedToCylinderGroup(int idSystem, int idCylinder, int idCylinderGroup)
        {
            // Reads the index without loading, so before any load this reflects an empty cache.
            var cylindersInGroup = _cylindersByCylinderGroup.GetChildren(idCylinderGroup);
            int count = cylindersInGroup.Count;
            for (int i = 0; i < count; i++)
            {
                if (cylindersInGroup[i].ID == idCylinder)
                    return true; 
            }

            return false;
        }

        /// <summary>
        /// Get the Previous IDCylinderGroup  
        /// </summary>
        /// <param name="cylinder"></param>
        /// <returns></returns>
        public int GetPreviousAssignedCylinderGroup(Cylinder cylinder)
        {
            return _cylindersByCylinderGroup.GetParentOfChildren(cylinder); 
        }

        /// <summary>
        /// Get all cylinders that have not IDCylinderGroup
        /// </summary>
        /// <param name="idSystem"></param>
        /// <returns></returns>
        public ObservableCollection<Cylinder> GetUngroupedCylinders(int idSystem)
        {
            ObservableCollection<Cylinder> results = new ObservableCollection<Cylinder>(); 
            loadDataBySystem(idSystem);
            int count = Entities.Count;
            for (int i = 0; i < count; i++)
            {
                // IDCylinderGroup 0 means the cylinder belongs to no group.
                if (Entities[i].IDCylinderGroup == 0)
                    results.Add(Entities[i]); 
            }

            // Results are sorted by ID, so the order is stable whatever order the cache holds them
            // in.
            List<Cylinder> cylindersOrdered = results.OrderBy(x => x.ID).ToList();
            var orderedResults = new ObservableCollection<Cylinder>();
            foreach (Cylinder cylinder in cylindersOrdered)
                orderedResults.Add(cylinder); 
            
            return orderedResults;

        }


        /// <summary>
        /// Reset the service
        /// </summary>
        public void Reset(int idSystem, bool forceReload)
        {

            // With forceReload true, the entities and indexes are cleared inside the reload. With
            // false, the entity list and both indexes are cleared here, and rebuilt on the next
            // load.
            DataLoaded = false;
            if (forceReload == true)
            {
                loadDataBySystem(idSystem);
            }
            else
            {
                ClearEntities();
                _cylindersByAccessesIndex.Clear();
                _cylindersByCylinderGroup.Clear();
            }
        }

        #endregion Interface methods

        #endregion Public
    }
}
