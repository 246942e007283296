/*
 * Declares storage of the key groups of a system; they can be deleted only per whole system,
 * because there is no single delete.
 */
using ElvoTor.DataModel;
using System.Collections.ObjectModel;

namespace ElvoTor.Transceivers.Interfaces
{
    /// <summary>
    /// Key groups of a system.
    /// </summary>
    public interface IKeyGroupsTransceiver
    {
        ObservableCollection<KeyGroup> GetKeyGroupsBySystem(int idSystem);
        KeyGroup CreateKeyGroup(KeyGroup keyGroup);
        void UpdateKeyGroup(KeyGroup keyGroup);
        void DeleteKeyGroupsBySystem(int idSystem);
    }
}
