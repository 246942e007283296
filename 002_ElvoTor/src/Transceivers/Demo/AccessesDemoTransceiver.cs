/*
 * Keeps the access rows of every system in memory for demo mode by passing each interface call to
 * one DemoRows store. Create and update both call the same Save, so they differ only in that
 * create hands back what Save returns. Rows are found by system ID plus an AccessesID.
 */
using ElvoTor.DataModel;
using ElvoTor.DataModel.SubModel.Accesses;
using ElvoTor.Transceivers.DatabaseTransceivers;
using ElvoTor.Transceivers.Interfaces;
using System.Collections.ObjectModel;

namespace ElvoTor.Transceivers.Demo
{
    // @cond HIDDEN_SYMBOLS

    /// <summary>
    /// Transceiver responsible for the Accesses class in demo mode: keeps the accesses of the keys
    /// in memory.
    /// </summary>
    public class AccessesDemoTransceiver : AccessesTransceiver, IAccessesTransceiver
    {
        private readonly DemoRows<Accesses, AccessesID> mRows = new DemoRows<Accesses, AccessesID>();

        public AccessesDemoTransceiver() : base()
        {

        }

        public ObservableCollection<Accesses> GetAccessesBySystem(int idSystem)
        {
            return mRows.GetBySystem(idSystem);
        }

        public Accesses CreateAccesses(Accesses accesses)
        {
            return mRows.Save(accesses);
        }

        public void UpdateAccesses(Accesses accesses)
        {
            mRows.Save(accesses);
        }

        public void DeleteAccesses(Accesses accesses)
        {
            // The store is addressed by system and row ID, so only those two fields of the passed
            // object are used here.
            mRows.Delete(accesses.IDSystem, accesses.ID);
        }

        public void DeleteAccessesBySystem(int idSystem)
        {
            mRows.DeleteBySystem(idSystem);
        }
    }

    // @endcond
}
