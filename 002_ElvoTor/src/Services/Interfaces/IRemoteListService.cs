using ElvoTor.DataModel.Lists.RemoteList;
using System.Collections.ObjectModel;

namespace ElvoTor.Services.Interfaces
{
    /// <summary>
    /// List of the remote programming devices of a system.
    /// </summary>
    public interface IRemoteListService
    {
        ObservableCollection<RemoteListItemAdapter> GetRemoteListBySystem(int idSystem);
    }
}
