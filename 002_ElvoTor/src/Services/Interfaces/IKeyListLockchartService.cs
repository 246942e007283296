/*
 * Declares a key list contract for one system that is filtered by a key/cylinder state and a
 * structure selection. It has key-line and key-group node open and close, a key-line node state
 * call that returns an awaitable Task, a report list, a scanned-key search, and edits to key lines
 * and mechanical keys. It mirrors the cylinder lockchart list contract on the key side.
 */
using ElvoTor.DataModel;
using ElvoTor.DataModel.Lists.KeyList;
using ElvoTor.Types.Keys;
using ElvoTor.Types.Lockchart;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace ElvoTor.Services.Interfaces
{
    public interface IKeyListLockchartService
    {
        bool DataLoaded { get; }
        /// <summary>
        /// Read-only through this interface.
        /// </summary>
        KeyListDataMode KeyListDataMode { get; }
        ObservableCollection<KeyListItemAdapter> GetKeyListForReport();
        ObservableCollection<KeyListItemAdapter> GetKeyListBySystem(int idSystem, SelectionKeyCylinderStates filterState, bool reset, SelectionStructure filterStructure);
        void OpenNode(KeyListItemKeyLineAdapter keyLineAdapter);
        void OpenNode(KeyListItemKeyGroupAdapter keyGroupAdapter);
        void CloseNode(KeyListItemKeyLineAdapter keyLineAdapter);
        void CloseNode(KeyListItemKeyGroupAdapter keyGroupAdapter);
        Task SetNodeStateKeyLine(bool open, KeyListItemKeyLineAdapter keyLineAdapter);
        void SetDataMode(ObservableCollection<KeyListItemAdapter> baseList, KeyListDataMode dataMode);
        bool SearchScannedKey(ElectronicKey electronicKey);
        void CreateKeyLine(KeyListItemKeyLineAdapter keyLineAdapter);
        void CreateMechanicalKey(KeyListItemMechanicalKeyAdapter mechanicalKeyAdapter);
        void DeleteKeyLine(KeyListItemKeyLineAdapter keyLineAdapter);
        void DeleteMechanicalKey(KeyListItemMechanicalKeyAdapter mechanicalKeyAdapter);
        void UpdateEntity(KeyListItemAdapter adapter, KeyListItemType type);
        void UpdateMechanicalKeyFromKeyLine(int idOldKeyLine, int idNewKeyLine);
        /// <summary>
        /// Reset takes only a system id here, with no forceReload flag.
        /// </summary>
        void Reset(int idSystem);
    }
}
