using ElvoTor.DataModel;
using ElvoTor.DataModel.Lists.KeyList;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.Keys;
using ElvoTor.Types.Lists;
using ElvoTor.Types.Lockchart;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace ElvoTor.Services
{
    /// <summary>
    /// The key tree of the lockchart: the key list's tree, kept apart from the key list view's
    /// own, with the lockchart's state filter.
    /// </summary>
    public class KeyListLockchartService : KeyListService, IKeyListLockchartService
    {
        #region Public Properties

        public KeyListDataMode KeyListDataMode { get; private set; } = KeyListDataMode.Normal;

        #endregion

        #region Public Methods

        public ObservableCollection<KeyListItemAdapter> GetKeyListForReport()
        {
            return GetKeyListFilterForReport();
        }

        /// <summary>
        /// Active elements hide the broken, lost and planned keys; the other states show them all.
        /// </summary>
        public ObservableCollection<KeyListItemAdapter> GetKeyListBySystem(int idSystem, SelectionKeyCylinderStates filterState, bool reset, SelectionStructure filterStructure)
        {
            return GetKeyListBySystem(idSystem, filterState != SelectionKeyCylinderStates.ActiveElements, reset);
        }

        public new void SetDataMode(ObservableCollection<KeyListItemAdapter> baseList, KeyListDataMode dataMode)
        {
            base.SetDataMode(baseList, dataMode);
            KeyListDataMode = dataMode;
        }

        /// <summary>
        /// Opens a closed key line or closes an opened one; a line in any other state is left as it is.
        /// </summary>
        public Task SetNodeStateKeyLine(bool open, KeyListItemKeyLineAdapter keyLineAdapter)
        {
            if (open && keyLineAdapter.NodeState == ListNodeState.Closed)
            {
                OpenNode(keyLineAdapter);
            }
            else if (!open && keyLineAdapter.NodeState == ListNodeState.Opened)
            {
                CloseNode(keyLineAdapter);
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// Opens the key line and key group of the scanned key; true when its row is then listed.
        /// </summary>
        public bool SearchScannedKey(ElectronicKey electronicKey)
        {
            KeyListItemAdapter keyLine = FindItem(KeyListItemType.KeyLine, electronicKey.IDKeyLine);
            if (keyLine == null)
                return false;
            if (keyLine.NodeState == ListNodeState.Closed)
                OpenNode((KeyListItemKeyLineAdapter)keyLine);

            KeyListItemAdapter keyGroup = FindItem(KeyListItemType.KeyGroup, electronicKey.IDKeyGroup);
            if (keyGroup == null)
                return false;
            if (keyGroup.NodeState == ListNodeState.Closed)
                OpenNode((KeyListItemKeyGroupAdapter)keyGroup);

            return FindItem(KeyListItemType.ElectronicKey, electronicKey.ID) != null;
        }

        /// <summary>
        /// Puts the adapter in place of the row of the same ID and type, in the row's node state.
        /// </summary>
        public void UpdateEntity(KeyListItemAdapter adapter, KeyListItemType type)
        {
            for (int i = 0; i < Entities.Count; i++)
            {
                if (Entities[i].ID.ID == adapter.ID.ID && Entities[i].ID.ItemType == type)
                {
                    adapter.NodeState = Entities[i].NodeState;
                    Entities[i] = adapter;
                    return;
                }
            }
        }

        public void Reset(int idSystem)
        {
            Reset(idSystem, false);
        }

        #endregion

        #region Helper Methods

        private KeyListItemAdapter FindItem(KeyListItemType type, int id)
        {
            foreach (KeyListItemAdapter item in Entities)
            {
                if (item.ID.ItemType == type && item.ID.ID == id)
                    return item;
            }
            return null;
        }

        #endregion
    }
}
