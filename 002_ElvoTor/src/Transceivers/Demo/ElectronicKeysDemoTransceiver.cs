/*
 * Keeps the electronic keys of every system in memory for demo mode by passing each call to one
 * DemoRows store. Create and update share Save, and the possession check reuses the filtered
 * per-system query.
 */
using ElvoTor.DataModel;
using ElvoTor.Transceivers.DatabaseTransceivers;
using ElvoTor.Transceivers.Interfaces;
using System.Collections.ObjectModel;

namespace ElvoTor.Transceivers.Demo
{
    // @cond HIDDEN_SYMBOLS

    /// <summary>
    /// Transceiver responsible for the ElectronicKey class in demo mode: keeps the electronic keys in
    /// memory.
    /// </summary>
    public class ElectronicKeysDemoTransceiver : ElectronicKeysTransceiver, IElectronicKeysTransceiver
    {
        /// <summary>
        /// Keys are addressed by system ID plus an int key ID, which is why Delete passes both.
        /// </summary>
        private readonly DemoRows<ElectronicKey, int> mRows = new DemoRows<ElectronicKey, int>();

        public ElectronicKeysDemoTransceiver() : base()
        {

        }

        public ObservableCollection<ElectronicKey> GetElectronicKeysBySystem(int idSystem)
        {
            return mRows.GetBySystem(idSystem);
        }

        public ElectronicKey CreateElectronicKey(ElectronicKey electronicKey)
        {
            return mRows.Save(electronicKey);
        }

        public void UpdateElectronicKey(ElectronicKey electronicKey)
        {
            mRows.Save(electronicKey);
        }

        public void DeleteElectronicKeysBySystem(int idSystem)
        {
            mRows.DeleteBySystem(idSystem);
        }

        public void DeleteElectronicKey(ElectronicKey electronicKey)
        {
            mRows.Delete(electronicKey.IDSystem, electronicKey.ID);
        }

        public bool HasElectronicKeysInPossessionByPerson(int idPerson, int idSystem)
        {
            // True when at least one key in that system has idPerson as its IDKeyHolder. The
            // argument order is person first, then system, the reverse of the store's calls.
            return mRows.GetBySystem(idSystem, k => k.IDKeyHolder == idPerson).Count > 0;
        }
    }

    // @endcond
}
