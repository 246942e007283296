/*
 * Declares storage of the electronic keys of a system, with single and per-system deletes and a
 * possession check for a person.
 */
using ElvoTor.DataModel;
using System.Collections.ObjectModel;

namespace ElvoTor.Transceivers.Interfaces
{
    /// <summary>
    /// Electronic keys of a system.
    /// </summary>
    public interface IElectronicKeysTransceiver
    {
        ObservableCollection<ElectronicKey> GetElectronicKeysBySystem(int idSystem);
        ElectronicKey CreateElectronicKey(ElectronicKey electronicKey);
        void UpdateElectronicKey(ElectronicKey electronicKey);
        void DeleteElectronicKey(ElectronicKey electronicKey);
        void DeleteElectronicKeysBySystem(int idSystem);
        /// <summary>
        /// Answers, for one person in one system, whether any electronic key is in their
        /// possession; takes idPerson before idSystem.
        /// </summary>
        bool HasElectronicKeysInPossessionByPerson(int idPerson, int idSystem);
    }
}
