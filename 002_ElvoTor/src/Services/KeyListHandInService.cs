/*
 * Builds the hand-in key list as flat rows that stand for a tree: each key line row is followed by
 * its mechanical key rows, then by each key group row with its electronic key rows. The data comes
 * from the key line, key group, mechanical key and electronic key services, filtered by
 * IsKeyToHandIn against the holder and key list stored by GetKeyListBySystem. OpenNode and
 * CloseNode reuse those stored filters and insert or remove rows right after a parent in Rows, so
 * GetKeyListBySystem must run before them. SetDataMode decides whether Rows is Entities or the
 * caller's base list.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using ElvoTor.DataModel;
using ElvoTor.DataModel.Lists.KeyList;
using ElvoTor.Services.Base;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.Keys;
using ElvoTor.Types.Lists;
using ElvoTor.Types.UI;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.Services
{
    /// <summary>
    /// Key tree for handing keys in: only the keys that are handed out, broken or lost are listed,
    /// under their key lines and key groups. In HandInNormal mode the rows are Entities; in
    /// HandInFiltered mode they are the list handed in by SetDataMode.
    /// </summary>
    public class KeyListHandInService : DataServiceBase<KeyListItemAdapter, KeyListItemID>, IKeyListHandInService
    {
        #region Private Fields

        private IKeyLinesService _keyLinesService;
        private IKeyGroupsService _keyGroupsService;
        private IMechanicalKeysService _mechanicalKeysService;
        private IElectronicKeysService _electronicKeysService;
        /// <summary>
        /// Used only in HandInFiltered mode; SetDataMode replaces it with the caller's collection.
        /// </summary>
        private ObservableCollection<KeyListItemAdapter> _baseList = new ObservableCollection<KeyListItemAdapter>();
        private KeyListDataMode _dataMode = KeyListDataMode.HandInNormal;
        /// <summary>
        /// Holder whose keys are listed; 0 lists the keys of every holder.
        /// </summary>
        private int _idPerson;
        /// <summary>
        /// Keys the list is limited to; empty lists every key.
        /// </summary>
        private List<object> _keys = new List<object>();

        #endregion

        #region Constructor

        public KeyListHandInService()
            : base(ListEntityType.KeyList)
        {
        }

        #endregion

        #region Private Properties

        private IKeyLinesService KeyLinesService
        {
            get
            {
                if (_keyLinesService == null)
                    _keyLinesService = ServiceLocator.Current.GetService<IKeyLinesService>();
                return _keyLinesService;
            }
        }

        private IKeyGroupsService KeyGroupsService
        {
            get
            {
                if (_keyGroupsService == null)
                    _keyGroupsService = ServiceLocator.Current.GetService<IKeyGroupsService>();
                return _keyGroupsService;
            }
        }

        private IMechanicalKeysService MechanicalKeysService
        {
            get
            {
                if (_mechanicalKeysService == null)
                    _mechanicalKeysService = ServiceLocator.Current.GetService<IMechanicalKeysService>();
                return _mechanicalKeysService;
            }
        }

        private IElectronicKeysService ElectronicKeysService
        {
            get
            {
                if (_electronicKeysService == null)
                    _electronicKeysService = ServiceLocator.Current.GetService<IElectronicKeysService>();
                return _electronicKeysService;
            }
        }

        #endregion

        #region Public Methods

        public ObservableCollection<KeyListItemAdapter> GetKeyListBySystem(int idSystem)
        {
            // Lists the keys to hand in with no limit on holder or keys.
            return GetKeyListBySystem(idSystem, 0, new List<object>());
        }

        /// <summary>
        /// Always reloads: the key lines holding at least one key to hand in, opened onto those
        /// keys and the key groups that hold them.
        /// </summary>
        public ObservableCollection<KeyListItemAdapter> GetKeyListBySystem(int idSystem, int idPerson, List<object> keys)
        {
            LogManager.LogTechnical("KeyListHandInService.GetKeyListBySystem");

            _idPerson = idPerson;
            // Stored so that later OpenNode calls filter with the same holder and keys; a null
            // list is stored as empty, which sets no limit.
            _keys = keys ?? new List<object>();

            try
            {
                LoadingData = true;
                // Rows of the previous call are discarded, including any nodes opened or closed
                // since.
                ClearEntities();

                foreach (KeyLine keyLine in KeyLinesService.GetKeyLinesBySystem(idSystem))
                {
                    List<MechanicalKey> mechanicalKeys = GetMechanicalKeys(keyLine);
                    List<KeyGroup> keyGroups = GetKeyGroups(keyLine);
                    // A line row is added only when it has a mechanical key or key group to show;
                    // with both lists empty the loops below add nothing. For example, line L with
                    // mechanical key M1 and group G holding E1 and E2 gives the rows L, M1, G, E1,
                    // E2.
                    if (mechanicalKeys.Count > 0 || keyGroups.Count > 0)
                    {
                        AddEntity(new KeyListItemKeyLineAdapter(keyLine) { NodeState = ListNodeState.Opened });
                    }

                    foreach (MechanicalKey mechanicalKey in mechanicalKeys)
                        AddEntity(new KeyListItemMechanicalKeyAdapter(mechanicalKey));

                    foreach (KeyGroup keyGroup in keyGroups)
                    {
                        // Groups are added open because their electronic key rows follow at once.
                        AddEntity(new KeyListItemKeyGroupAdapter(keyGroup) { NodeState = ListNodeState.Opened });
                        foreach (ElectronicKey electronicKey in GetElectronicKeys(keyGroup))
                            AddEntity(new KeyListItemElectronicKeyAdapter(electronicKey));
                    }
                }

                DataLoaded = true;
            }
            finally
            {
                LoadingData = false;
            }

            return Entities;
        }

        public void OpenNode(KeyListItemKeyLineAdapter keyLineAdapter)
        {
            List<KeyListItemAdapter> children = new List<KeyListItemAdapter>();

            foreach (MechanicalKey mechanicalKey in GetMechanicalKeys(keyLineAdapter.UnderlyingKeyLine))
                children.Add(new KeyListItemMechanicalKeyAdapter(mechanicalKey));

            // Unlike the full load, key groups come in closed and their electronic keys are not
            // inserted; opening a group inserts them.
            foreach (KeyGroup keyGroup in GetKeyGroups(keyLineAdapter.UnderlyingKeyLine))
                children.Add(new KeyListItemKeyGroupAdapter(keyGroup) { NodeState = ListNodeState.Closed });

            keyLineAdapter.NodeState = ListNodeState.Opened;
            // Children go right after the line row, so the next row becomes the first mechanical
            // key or key group.
            InsertChildren(keyLineAdapter, children);
        }

        public void OpenNode(KeyListItemKeyGroupAdapter keyGroupAdapter)
        {
            List<KeyListItemAdapter> children = new List<KeyListItemAdapter>();

            foreach (ElectronicKey electronicKey in GetElectronicKeys(keyGroupAdapter.UnderlyingKeyGroup))
                children.Add(new KeyListItemElectronicKeyAdapter(electronicKey));

            keyGroupAdapter.NodeState = ListNodeState.Opened;
            // Only electronic keys that pass IsKeyToHandIn with the stored holder and key list are
            // inserted.
            InsertChildren(keyGroupAdapter, children);
        }

        /// <summary>
        /// Removes every row below the line up to the next key line.
        /// </summary>
        public void CloseNode(KeyListItemKeyLineAdapter keyLineAdapter)
        {
            keyLineAdapter.NodeState = ListNodeState.Closed;
            RemoveChildren(keyLineAdapter, KeyListItemType.KeyLine);
        }

        /// <summary>
        /// Removes the electronic key rows right below the group.
        /// </summary>
        public void CloseNode(KeyListItemKeyGroupAdapter keyGroupAdapter)
        {
            keyGroupAdapter.NodeState = ListNodeState.Closed;
            RemoveChildren(keyGroupAdapter, KeyListItemType.KeyGroup);
        }

        /// <summary>
        /// The base list is kept by reference, so in HandInFiltered mode nodes open and close in
        /// the caller's collection.
        /// </summary>
        public void SetDataMode(ObservableCollection<KeyListItemAdapter> baseList, KeyListDataMode dataMode)
        {
            _baseList = baseList;
            _dataMode = dataMode;
        }

        /// <summary>
        /// The hand-in changes the keys' status, so the next GetKeyListBySystem starts afresh.
        /// </summary>
        public void KeySelected()
        {
            DataLoaded = false;
        }

        #endregion

        #region Helper Methods

        private bool IsKeyToHandIn(KeyStatus status, int idKeyHolder, object key)
        {
            // Only HandedOut, Broken and Lost keys qualify; for example, an InStock key returns
            // false here.
            if (status != KeyStatus.HandedOut && status != KeyStatus.Broken && status != KeyStatus.Lost)
                return false;

            // With _idPerson 8, a key held by person 3 returns false; with _idPerson 0 the holder
            // is not checked.
            if (_idPerson != 0 && idKeyHolder != _idPerson)
                return false;

            // Contains compares with Equals, so unless the key types override it, the list must
            // hold the very instances the key services return.
            return _keys.Count == 0 || _keys.Contains(key);
        }

        private List<MechanicalKey> GetMechanicalKeys(KeyLine keyLine)
        {
            List<MechanicalKey> results = new List<MechanicalKey>();

            // The count is checked before the service is asked, so a line whose MechanicalKeyQty
            // is 0 shows no mechanical keys.
            if (keyLine.MechanicalKeyQty > 0)
            {
                foreach (MechanicalKey mechanicalKey in MechanicalKeysService.GetMechanicalKeysByKeyLine(keyLine))
                {
                    if (IsKeyToHandIn(mechanicalKey.Status, mechanicalKey.IDKeyHolder, mechanicalKey))
                        results.Add(mechanicalKey);
                }
            }
            return results;
        }

        private List<ElectronicKey> GetElectronicKeys(KeyGroup keyGroup)
        {
            List<ElectronicKey> results = new List<ElectronicKey>();

            if (keyGroup.ElectronicKeyQty > 0)
            {
                foreach (ElectronicKey electronicKey in ElectronicKeysService.GetElectronicKeysByKeyGroup(keyGroup))
                {
                    if (IsKeyToHandIn(electronicKey.Status, electronicKey.IDKeyHolder, electronicKey))
                        results.Add(electronicKey);
                }
            }
            return results;
        }

        /// <summary>
        /// The key groups of the line that hold at least one key to hand in.
        /// </summary>
        private List<KeyGroup> GetKeyGroups(KeyLine keyLine)
        {
            List<KeyGroup> results = new List<KeyGroup>();

            if (keyLine.KeyGroupQty > 0)
            {
                foreach (KeyGroup keyGroup in KeyGroupsService.GetKeyGroupsByKeyLine(keyLine))
                {
                    // Each group's electronic keys are filtered here and filtered again when its
                    // rows are built.
                    if (GetElectronicKeys(keyGroup).Count > 0)
                        results.Add(keyGroup);
                }
            }
            return results;
        }

        private ObservableCollection<KeyListItemAdapter> Rows
        {
            // In HandInFiltered mode this is the caller's base list; in any other mode it is
            // Entities.
            get { return _dataMode == KeyListDataMode.HandInFiltered ? _baseList : Entities; }
        }

        private void InsertChildren(KeyListItemAdapter parent, List<KeyListItemAdapter> children)
        {
            // If the parent is not in Rows, IndexOf gives -1 and the children are inserted from
            // position 0.
            int index = Rows.IndexOf(parent);

            for (int i = 0; i < children.Count; i++)
            {
                // For a parent at index 3 with two children, they land at 4 and 5; Entities
                // changes only through InsertEntity.
                if (_dataMode == KeyListDataMode.HandInFiltered)
                    _baseList.Insert(index + 1 + i, children[i]);
                else
                    InsertEntity(index + 1 + i, children[i]);
            }
        }

        /// <summary>
        /// Counts the rows after the parent until one of the parent's type or above, then removes
        /// them.
        /// </summary>
        private void RemoveChildren(KeyListItemAdapter parent, KeyListItemType parentType)
        {
            ObservableCollection<KeyListItemAdapter> rows = Rows;
            int index = rows.IndexOf(parent);
            int count = 0;

            while (index + 1 + count < rows.Count)
            {
                // A key line parent stops at the next key line row; a key group parent stops at
                // any row that is not an electronic key. For example, with rows L, M1, G, E1, L2,
                // closing G counts E1 and stops at L2, while closing L counts M1, G and E1.
                KeyListItemType type = rows[index + 1 + count].ID.ItemType;
                if (type == KeyListItemType.KeyLine || (parentType == KeyListItemType.KeyGroup && type != KeyListItemType.ElectronicKey))
                    break;
                count++;
            }

            if (_dataMode == KeyListDataMode.HandInFiltered)
            {
                // Removing at index + 1 each time works because every removal moves the next row
                // up into that place.
                for (int i = 0; i < count; i++)
                    _baseList.RemoveAt(index + 1);
            }
            else
            {
                // Entities changes only through RemoveEntitiesAt, which is given the first child
                // position and the count.
                RemoveEntitiesAt(index + 1, count);
            }
        }

        #endregion
    }
}
