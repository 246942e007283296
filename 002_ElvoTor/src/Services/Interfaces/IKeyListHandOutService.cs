/*
 * Declares the hand-out key list contract, matching the hand-in one except that its fetch takes a
 * force flag instead of a person and key list: node open and close for key lines and key groups,
 * data mode and KeySelected.
 */
using ElvoTor.DataModel;
using ElvoTor.DataModel.Lists.KeyList;
using ElvoTor.Types.Keys;
using System.Collections.ObjectModel;

namespace ElvoTor.Services.Interfaces
{
    public interface IKeyListHandOutService
    {
        bool DataLoaded { get; }
        ObservableCollection<KeyListItemAdapter> GetKeyListBySystem(int idSystem, bool force);
        void OpenNode(KeyListItemKeyLineAdapter keyLineAdapter);
        void OpenNode(KeyListItemKeyGroupAdapter keyGroupAdapter);
        void CloseNode(KeyListItemKeyLineAdapter keyLineAdapter);
        void CloseNode(KeyListItemKeyGroupAdapter keyGroupAdapter);
        void SetDataMode(ObservableCollection<KeyListItemAdapter> baseList, KeyListDataMode dataMode);
        void KeySelected();
    }
}
