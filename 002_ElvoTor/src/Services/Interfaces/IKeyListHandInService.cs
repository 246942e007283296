/*
 * Declares the hand-in key list contract: adapter items per system, optionally narrowed by a
 * person id and a List of object keys, node open and close overloaded for key lines and key
 * groups, a data mode setter and a parameterless KeySelected call.
 */
using ElvoTor.DataModel.Lists.KeyList;
using ElvoTor.Types.Keys;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace ElvoTor.Services.Interfaces
{
    public interface IKeyListHandInService
    {
        bool DataLoaded { get; }
        ObservableCollection<KeyListItemAdapter> GetKeyListBySystem(int idSystem);
        ObservableCollection<KeyListItemAdapter> GetKeyListBySystem(int idSystem, int idPerson, List<object> keys);
        void OpenNode(KeyListItemKeyLineAdapter keyLineAdapter);
        void OpenNode(KeyListItemKeyGroupAdapter keyGroupAdapter);
        void CloseNode(KeyListItemKeyLineAdapter keyLineAdapter);
        void CloseNode(KeyListItemKeyGroupAdapter keyGroupAdapter);
        void SetDataMode(ObservableCollection<KeyListItemAdapter> baseList, KeyListDataMode dataMode);
        void KeySelected();
    }
}
