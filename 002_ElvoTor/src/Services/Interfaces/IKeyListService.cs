/*
 * Declares a key list contract per system with a showAll/reset fetch, node open and close for key
 * lines and key groups, data mode, a report list, create and delete of key lines and mechanical
 * keys, delete of electronic keys, and reset.
 */
using ElvoTor.DataModel.Lists.KeyList;
using ElvoTor.Types.Keys;
using System.Collections.ObjectModel;

namespace ElvoTor.Services.Interfaces
{
    public interface IKeyListService
    {
        bool DataLoaded { get; }
        ObservableCollection<KeyListItemAdapter> GetKeyListBySystem(int idSystem, bool showAll, bool reset);
        void OpenNode(KeyListItemKeyLineAdapter keyLineAdapter);
        void OpenNode(KeyListItemKeyGroupAdapter keyGroupAdapter);
        void CloseNode(KeyListItemKeyLineAdapter keyLineAdapter);
        void CloseNode(KeyListItemKeyGroupAdapter keyGroupAdapter);
        void SetDataMode(ObservableCollection<KeyListItemAdapter> baseList, KeyListDataMode dataMode);
        ObservableCollection<KeyListItemAdapter> GetKeyListFilterForReport();
        void CreateKeyLine(KeyListItemKeyLineAdapter keyLineAdapter);
        void CreateMechanicalKey(KeyListItemMechanicalKeyAdapter mechanicalKeyAdapter);
        void DeleteKeyLine(KeyListItemKeyLineAdapter keyLineAdapter);
        void DeleteMechanicalKey(KeyListItemMechanicalKeyAdapter mechanicalKeyAdapter);
        void DeleteElectronicKey(KeyListItemElectronicKeyAdapter electronicKeyAdapter);
        void UpdateMechanicalKeyFromKeyLine(int idOldKeyLine, int idNewKeyLine);
        void Reset(int idSystem, bool forceReload);
        /// <summary>
        /// Takes an untyped object, so the kind of element is left to the implementation to handle.
        /// </summary>
        void UpdateElement(object element);
        /// <summary>
        /// Accepts a whole collection of adapter items from the caller.
        /// </summary>
        void SetItems(ObservableCollection<KeyListItemAdapter> keyListItems);
    }
}
