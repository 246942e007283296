/*
 * Declares a key group contract per system: list by system or by KeyLine, create and update,
 * lookup by id, external string id or CLIQ group, and reset with a forceReload flag; no delete is
 * declared.
 */
using ElvoTor.DataModel;
using System.Collections.ObjectModel;

namespace ElvoTor.Services.Interfaces
{
    public interface IKeyGroupsService
    {
        bool DataLoaded { get; set; }
        ObservableCollection<KeyGroup> GetKeyGroupsBySystem(int idSystem);
        void CreateKeyGroup(KeyGroup keyGroup);
        void UpdateKeyGroup(KeyGroup keyGroup);
        ObservableCollection<KeyGroup> GetKeyGroupsByKeyLine(KeyLine keyLine);
        KeyGroup GetKeyGroupByID(int idSystem, int id);
        KeyGroup GetKeyGroupByExternalID(int idSystem, string externalID);
        KeyGroup GetKeyGroupByCLIQGroup(int idSystem, int cliqGroup);
        void Reset(int idSystem, bool forceReload);
    }
}
