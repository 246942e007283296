/*
 * Declares the broken/lost key list contract: it builds adapter items for a system around a given
 * ElectronicKey, opens and closes key-group nodes, sets a data mode and resets for a system.
 */
using ElvoTor.DataModel;
using ElvoTor.DataModel.Lists.KeyList;
using ElvoTor.Types.Keys;
using System.Collections.ObjectModel;

namespace ElvoTor.Services.Interfaces
{
    public interface IKeyListBrokenLostService
    {
        bool DataLoaded { get; }
        void SetDataMode(ObservableCollection<KeyListItemAdapter> baseList, KeyListDataMode dataMode);
        void OpenNode(KeyListItemKeyGroupAdapter keyGroupAdapter);
        void CloseNode(KeyListItemKeyGroupAdapter keyGroupAdapter);
        ObservableCollection<KeyListItemAdapter> GetKeyListForBrokenLostBySystem(int idSystem, ElectronicKey electronicKey);
        void Reset(int idSystem);
    }
}
