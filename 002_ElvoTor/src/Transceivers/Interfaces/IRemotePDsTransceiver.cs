/*
 * Declares list, create, update and per-system delete of the remote programming devices of a
 * system; there is no single delete.
 */
using ElvoTor.DataModel;
using System.Collections.ObjectModel;

namespace ElvoTor.Transceivers.Interfaces
{
    /// <summary>
    /// Remote programming devices of a system.
    /// </summary>
    public interface IRemotePDsTransceiver
    {
        ObservableCollection<RemotePD> GetRemotePDsBySystem(int idSystem);
        RemotePD CreateRemotePD(RemotePD remotePD);
        void UpdateRemotePD(RemotePD remotePD);
        void DeleteRemotePDsBySystem(int idSystem);
    }
}
