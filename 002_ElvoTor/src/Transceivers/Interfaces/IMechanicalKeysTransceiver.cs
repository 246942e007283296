/*
 * Declares storage of the mechanical keys of a system, matching IElectronicKeysTransceiver member
 * for member.
 */
using ElvoTor.DataModel;
using System.Collections.ObjectModel;

namespace ElvoTor.Transceivers.Interfaces
{
    /// <summary>
    /// Mechanical keys of a system.
    /// </summary>
    public interface IMechanicalKeysTransceiver
    {
        ObservableCollection<MechanicalKey> GetMechanicalKeysBySystem(int idSystem);
        MechanicalKey CreateMechanicalKey(MechanicalKey mechanicalKey);
        void UpdateMechanicalKey(MechanicalKey mechanicalKey);
        void DeleteMechanicalKey(MechanicalKey mechanicalKey);
        void DeleteMechanicalKeysBySystem(int idSystem);
        /// <summary>
        /// Takes idPerson before idSystem; swapping the two ints still compiles but asks about the
        /// wrong person or system.
        /// </summary>
        bool HasMechanicalKeysInPossessionByPerson(int idPerson, int idSystem);
    }
}
