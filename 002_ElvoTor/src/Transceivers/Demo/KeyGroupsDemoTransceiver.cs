using ElvoTor.DataModel;
using ElvoTor.Transceivers.DatabaseTransceivers;
using ElvoTor.Transceivers.Interfaces;
using System.Collections.ObjectModel;

namespace ElvoTor.Transceivers.Demo
{
    // @cond HIDDEN_SYMBOLS

    /// <summary>
    /// Transceiver responsible for the KeyGroup class in demo mode: keeps the key groups in memory.
    /// </summary>
    public class KeyGroupsDemoTransceiver : KeyGroupsTransceiver, IKeyGroupsTransceiver
    {
        private readonly DemoRows<KeyGroup, int> mRows = new DemoRows<KeyGroup, int>();

        public KeyGroupsDemoTransceiver() : base()
        {

        }

        public ObservableCollection<KeyGroup> GetKeyGroupsBySystem(int idSystem)
        {
            return mRows.GetBySystem(idSystem);
        }

        public KeyGroup CreateKeyGroup(KeyGroup keyGroup)
        {
            return mRows.Save(keyGroup);
        }

        public void UpdateKeyGroup(KeyGroup keyGroup)
        {
            mRows.Save(keyGroup);
        }

        public void DeleteKeyGroupsBySystem(int idSystem)
        {
            mRows.DeleteBySystem(idSystem);
        }
    }

    // @endcond
}
