using ElvoTor.DataModel;
using ElvoTor.Transceivers.DatabaseTransceivers;
using ElvoTor.Transceivers.Interfaces;
using System.Collections.ObjectModel;

namespace ElvoTor.Transceivers.Demo
{
    // @cond HIDDEN_SYMBOLS

    /// <summary>
    /// Transceiver responsible for the KeyGroup class in demo mode: keeps the key groups in memory.
    /// A key group without a BRISANIA group gets its CLIQ group, as the jobs look the group up by
    /// its CLIQ group with the BRISANIA group's number.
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
            return mRows.Save(WithBRISANIAGroup(keyGroup));
        }

        public void UpdateKeyGroup(KeyGroup keyGroup)
        {
            mRows.Save(WithBRISANIAGroup(keyGroup));
        }

        public void DeleteKeyGroupsBySystem(int idSystem)
        {
            mRows.DeleteBySystem(idSystem);
        }

        private static KeyGroup WithBRISANIAGroup(KeyGroup keyGroup)
        {
            if (keyGroup.BRISANIAGroup == 0)
            {
                keyGroup.BRISANIAGroup = keyGroup.CLIQGroup;
            }

            return keyGroup;
        }
    }

    // @endcond
}
