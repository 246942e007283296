/*
 * Declares the cylinder group service, whose groups are scoped by system id for listing, counting,
 * lookup and reset, while create, update and delete take the group object itself.
 */
namespace ElvoTor.Services.Interfaces
{
    using System.Collections.Concurrent;
    using System.Collections.ObjectModel;
    using ElvoTor.DataModel;
    using ElvoTor.Services.Base;

    /// <summary>
    /// ICylinderGroupsService
    /// </summary>
    public interface ICylinderGroupsService
    {
        /// <summary>
        /// Gets or sets a value indicating whether DataLoaded
        /// </summary>
        bool DataLoaded { get; set; }

        ObservableCollection<CylinderGroup> GetCylinderGroupsBySystem(int idSystem);

        int CountCylinderGroups(int idSystem);

        void CreateCylinderGroup(CylinderGroup cylinderGroup);

        void UpdateCylinderGroup(CylinderGroup cylinderGroup);

        CylinderGroup GetCylinderGroupByID(int idSystem, int idCylinderGroup);
        void DeleteCylinderGroup(CylinderGroup cylinderGroup);
        /// <summary>
        /// Name checks come in two overloads, one scoped by system id and one that takes a
        /// CylinderGroup alongside the name.
        /// </summary>
        bool ExistsCylinderGroupName(int idSystem, string nameToCheck);
        bool ExistsCylinderGroupName(CylinderGroup cylinderGroup, string nameToCheck);
        /// <summary>
        /// Position shifts come in a database and an in-memory variant with the same arguments:
        /// system id, start position and count.
        /// </summary>
        void MoveCylinderGroupPositionsInDB(int idSystem, int fromPosition, int count);
        void MoveCylinderGroupPositionsInMemory(int idSystem, int fromPosition, int count);

        /// <summary>
        /// Like the accesses service, Reset here takes a forceReload flag besides the system id.
        /// </summary>
        void Reset(int idSystem, bool forceReload);
    }
}
