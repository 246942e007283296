/*
 * Declares a key line contract per system: list, create, update and delete, lookup by id or
 * external string id, and reset with a forceReload flag.
 */
using ElvoTor.DataModel;
using System.Collections.ObjectModel;

namespace ElvoTor.Services.Interfaces
{
    public interface IKeyLinesService
    {
        bool DataLoaded { get; set; }
        ObservableCollection<KeyLine> GetKeyLinesBySystem(int idSystem);
        void UpdateKeyLine(KeyLine keyLine);
        KeyLine GetKeyLineByID(int idSystem, int idKeyLine);
        KeyLine GetKeyLineByExternalID(int idSystem, string externalID);
        void CreateKeyLine(KeyLine keyLine);
        void DeleteKeyLine(KeyLine keyLine);
        void Reset(int idSystem, bool forceReload);
    }
}
