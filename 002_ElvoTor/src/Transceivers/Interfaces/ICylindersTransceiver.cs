/*
 * Declares storage of the cylinders of a system, with a separate update for the external ID and
 * two calls that shift positions.
 */
using ElvoTor.DataModel;
using System.Collections.ObjectModel;

namespace ElvoTor.Transceivers.Interfaces
{
    /// <summary>
    /// Cylinders of a system.
    /// </summary>
    public interface ICylindersTransceiver
    {
        ObservableCollection<Cylinder> GetCylindersBySystem(int idSystem);
        Cylinder CreateCylinder(Cylinder cylinder);
        void UpdateCylinder(Cylinder cylinder);
        void UpdateCylinderExternalID(Cylinder cylinder);
        void DeleteCylinder(Cylinder cylinder);
        void DeleteCylindersBySystem(int idSystem);
        void MoveCylinderPositions(int idSystem, int fromPosition, int offset);
        /// <summary>
        /// Has the same parameters as MoveCylinderPositions; as their names state, the two differ
        /// in direction.
        /// </summary>
        void MoveCylinderPositionsInversed(int idSystem, int fromPosition, int offset);
    }
}
