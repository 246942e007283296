/*
 * Declares how a system's remote programming devices are listed (all, or only active ones), found
 * by ID, by the gr and uid pair or by external ID, and how they are created and updated.
 */
using ElvoTor.DataModel;
using System.Collections.ObjectModel;

namespace ElvoTor.Services.Interfaces
{
    /// <summary>
    /// Data service for the remote programming devices of a system.
    /// </summary>
    public interface IRemotePDsService
    {
        ObservableCollection<RemotePD> GetRemotePDsBySystem(int idSystem);
        ObservableCollection<RemotePD> GetActiveRemotePDsBySystem(int idSystem);
        void UpdateRemotePD(RemotePD remotePD);
        RemotePD GetRemotePDByID(int idSystem, int idRemotePD);
        RemotePD GetRemotePDByGRUID(int idSystem, int gr, int uid);
        RemotePD GetRemotePDByExternalID(int idSystem, string externalID);
        void CreateRemotePD(RemotePD remotePD);
    }
}
