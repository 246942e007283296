/*
 * Declares the cylinder store contract per system: listing, counting and lookup by id, by a CLIQ
 * group/UID pair or by an external string id, create, update and delete, shifting of stored
 * positions, and cylinder-group membership queries.
 */
using ElvoTor.DataModel;
using System.Collections.ObjectModel;

namespace ElvoTor.Services.Interfaces
{
    public interface ICylindersService
    {
        /// <summary>
        /// DataLoaded is settable by callers here.
        /// </summary>
        bool DataLoaded { get; set; }
        ObservableCollection<Cylinder> GetCylindersBySystem(int idSystem);
        int CountCylinders(int idSystem);
        void CreateCylinder(Cylinder cylinder);
        void UpdateCylinder(Cylinder cylinder);
        void DeleteCylinder(Cylinder cylinder);
        void RemoveCylinderFromMemory(Cylinder cylinder);
        /// <summary>
        /// The DB and InMemory variants take a count as their third argument, while the Inversed DB
        /// variant takes an offset.
        /// </summary>
        void MoveCylinderPositionsInDB(int idSystem, int fromPosition, int count);
        void MoveCylinderPositionsInMemory(int idSystem, int fromPosition, int count);
        void MoveCylinderPositionsInDBInversed(int idSystem, int fromPosition, int offset);
        Cylinder GetCylinderByID(int idSystem, int idCylinder);
        Cylinder GetCylinderByCLIQIdentity(int idSystem, int cliqGroup, int cliqUID);
        Cylinder GetCylinderByExternalID(int idSystem, string externalID);
        void ChangeParentCylinderGroup(int idSystem, Cylinder cylinder, int fromIDCylinderGroup, int toIDCylinderGroup);
        ObservableCollection<Cylinder> GetCylindersByCylinderGroup(CylinderGroup cylinderGroup);
        bool WasCylinderAssignedToCylinderGroup(int idSystem, int idCylinder, int idCylinderGroup);
        /// <summary>
        /// Returns an int group id rather than a CylinderGroup object.
        /// </summary>
        int GetPreviousAssignedCylinderGroup(Cylinder cylinder);
        ObservableCollection<Cylinder> GetUngroupedCylinders(int idSystem);
        void Reset(int idSystem, bool forceReload);
    }
}
