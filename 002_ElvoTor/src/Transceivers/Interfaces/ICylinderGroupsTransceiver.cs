/*
 * Declares storage of the cylinder groups of a system, including a call that shifts group
 * positions.
 */
using ElvoTor.DataModel;
using System.Collections.ObjectModel;

namespace ElvoTor.Transceivers.Interfaces
{
    /// <summary>
    /// Cylinder groups of a system.
    /// </summary>
    public interface ICylinderGroupsTransceiver
    {
        ObservableCollection<CylinderGroup> GetCylinderGroupsBySystem(int idSystem);
        CylinderGroup CreateCylinderGroup(CylinderGroup cylinderGroup);
        void UpdateCylinderGroup(CylinderGroup cylinderGroup);
        void DeleteCylinderGroup(CylinderGroup cylinderGroup);
        void DeleteCylinderGroupsBySystem(int idSystem);
        /// <summary>
        /// Takes a start position and an offset rather than a group, so by its parameters it acts
        /// on positions within the whole system.
        /// </summary>
        void MoveCylinderGroupPositions(int idSystem, int fromPosition, int offset);
    }
}
