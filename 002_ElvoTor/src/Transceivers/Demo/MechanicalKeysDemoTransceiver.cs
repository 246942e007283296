/*
 * Keeps the mechanical keys of every system in memory for demo mode through one DemoRows store.
 * Create and update share Save, and the possession check reuses the filtered per-system query.
 */
using ElvoTor.DataModel;
using ElvoTor.Transceivers.DatabaseTransceivers;
using ElvoTor.Transceivers.Interfaces;
using System.Collections.ObjectModel;

namespace ElvoTor.Transceivers.Demo
{
    // @cond HIDDEN_SYMBOLS

    /// <summary>
    /// Transceiver responsible for the MechanicalKey class in demo mode: keeps the mechanical keys in
    /// memory.
    /// </summary>
    public class MechanicalKeysDemoTransceiver : MechanicalKeysTransceiver, IMechanicalKeysTransceiver
    {
        private readonly DemoRows<MechanicalKey, int> mRows = new DemoRows<MechanicalKey, int>();

        public MechanicalKeysDemoTransceiver() : base()
        {

        }

        public ObservableCollection<MechanicalKey> GetMechanicalKeysBySystem(int idSystem)
        {
            return mRows.GetBySystem(idSystem);
        }

        public MechanicalKey CreateMechanicalKey(MechanicalKey mechanicalKey)
        {
            return mRows.Save(mechanicalKey);
        }

        public void UpdateMechanicalKey(MechanicalKey mechanicalKey)
        {
            mRows.Save(mechanicalKey);
        }

        public void DeleteMechanicalKeysBySystem(int idSystem)
        {
            mRows.DeleteBySystem(idSystem);
        }

        public void DeleteMechanicalKey(MechanicalKey mechanicalKey)
        {
            // The row is found by system and key ID only; other fields of the passed key play no
            // part.
            mRows.Delete(mechanicalKey.IDSystem, mechanicalKey.ID);
        }

        public bool HasMechanicalKeysInPossessionByPerson(int idPerson, int idSystem)
        {
            // True when any key of that system has idPerson as its IDKeyHolder. Note that the
            // person comes first in the arguments and the system second.
            return mRows.GetBySystem(idSystem, k => k.IDKeyHolder == idPerson).Count > 0;
        }
    }

    // @endcond
}
