/*
 * Keeps remote PDs in memory for the demo mode in a single DemoRows table keyed by system and ID.
 * Create and update both go through Save, which first removes any row with the same system and ID,
 * so saving a remote PD twice leaves one row.
 */
using ElvoTor.DataModel;
using ElvoTor.Transceivers.DatabaseTransceivers;
using ElvoTor.Transceivers.Interfaces;
using System.Collections.ObjectModel;

namespace ElvoTor.Transceivers.Demo
{
    // @cond HIDDEN_SYMBOLS

    /// <summary>
    /// Transceiver responsible for the RemotePD class in demo mode: keeps the remote PDs in memory.
    /// </summary>
    public class RemotePDsDemoTransceiver : RemotePDsTransceiver, IRemotePDsTransceiver
    {
        private readonly DemoRows<RemotePD, int> mRows = new DemoRows<RemotePD, int>();

        public RemotePDsDemoTransceiver() : base()
        {

        }

        /// <summary>
        /// Each call builds a new collection, so adding to or removing from it does not change the
        /// stored rows.
        /// </summary>
        public ObservableCollection<RemotePD> GetRemotePDsBySystem(int idSystem)
        {
            return mRows.GetBySystem(idSystem);
        }

        public RemotePD CreateRemotePD(RemotePD remotePD)
        {
            return mRows.Save(remotePD);
        }

        public void UpdateRemotePD(RemotePD remotePD)
        {
            mRows.Save(remotePD);
        }

        public void DeleteRemotePDsBySystem(int idSystem)
        {
            mRows.DeleteBySystem(idSystem);
        }
    }

    // @endcond
}
