/*
 * Reads and writes the access rows of a system. Create returns an Accesses object, while update
 * and delete return nothing.
 */
using ElvoTor.DataModel;
using System.Collections.ObjectModel;

namespace ElvoTor.Transceivers.Interfaces
{
    /// <summary>
    /// Key access rows of a system.
    /// </summary>
    public interface IAccessesTransceiver
    {
        ObservableCollection<Accesses> GetAccessesBySystem(int idSystem);
        Accesses CreateAccesses(Accesses accesses);
        void UpdateAccesses(Accesses accesses);
        void DeleteAccesses(Accesses accesses);
        void DeleteAccessesBySystem(int idSystem);
    }
}
