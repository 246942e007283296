/*
 * Keeps a flat, tree-shaped key list for one system. Key lines are top-level rows, each followed
 * by its mechanical keys and key groups, and each key group is followed by its electronic keys.
 * LoadData fills the list with key lines only. OpenNode and CloseNode then insert or remove child
 * rows in place, taking children from lazily located key services in Normal mode or from the
 * snapshot given to SetDataMode in Filtered mode. The base class Entities holds the Normal-mode
 * rows, _filteredItems is a parallel record used to rebuild Entities, and _gridItems with
 * _baseItems serve Filtered mode. Any exception while opening or closing a node falls back to a
 * list of key lines only.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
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
    /// Entities, AddEntity, InsertEntity, RemoveEntity, RemoveEntitiesAt, ClearEntities, DataLoaded
    /// and LoadingData come from DataServiceBase, created here with the KeyList entity type;
    /// Entities holds the rows shown in Normal mode.
    /// </summary>
    public class KeyListService : DataServiceBase<KeyListItemAdapter, KeyListItemID>, IKeyListService
    {
        /// <summary>
        /// Resolved from the service locator on first access and cached in the backing field, so
        /// the key lines service only has to be registered by the time the list first loads, not
        /// when this service is constructed.
        /// </summary>
        private IKeyLinesService KeyLinesService
        {
            get
            {
                if (_keyLinesService == null)
                    _keyLinesService = ServiceLocator.Current.GetService<IKeyLinesService>();
                return _keyLinesService;
            }
        }
        private IKeyLinesService _keyLinesService;

        /// <summary>
        /// Same lazy lookup as the key lines service; it supplies a key line's mechanical keys when
        /// that line is opened in Normal mode.
        /// </summary>
        private IMechanicalKeysService MechanicalKeysService
        {
            get
            {
                if (_mechanicalKeysService == null)
                    _mechanicalKeysService = ServiceLocator.Current.GetService<IMechanicalKeysService>();
                return _mechanicalKeysService;
            }
        }
        private IMechanicalKeysService _mechanicalKeysService;

        /// <summary>
        /// Lazily located; it supplies the key groups that belong to a key line when a key line
        /// node opens in Normal mode.
        /// </summary>
        private IKeyGroupsService KeyGroupsService
        {
            get
            {
                if (_keyGroupsService == null)
                    _keyGroupsService = ServiceLocator.Current.GetService<IKeyGroupsService>();
                return _keyGroupsService;
            }
        }
        private IKeyGroupsService _keyGroupsService;

        /// <summary>
        /// Lazily located; it supplies electronic keys per key group, both to open groups and to
        /// decide whether a group still has active keys when only active keys are listed.
        /// </summary>
        private IElectronicKeysService ElectronicKeysService
        {
            get
            {
                if (_electronicKeysService == null)
                    _electronicKeysService = ServiceLocator.Current.GetService<IElectronicKeysService>();
                return _electronicKeysService;
            }
        }
        private IElectronicKeysService _electronicKeysService;

        /// <summary>
        /// Separate collection holding the same item references as the list given to SetDataMode.
        /// In Filtered mode, opening a node copies child rows back from here into _gridItems, so it
        /// must keep every row even after nodes close.
        /// </summary>
        private ObservableCollection<KeyListItemAdapter> _baseItems = new ObservableCollection<KeyListItemAdapter>();
        /// <summary>
        /// Chooses the collections that OpenNode, CloseNode, GetListItemIndex and ReloadKeyLines
        /// work on: Entities and _filteredItems in Normal mode, _gridItems and _baseItems in
        /// Filtered mode.
        /// </summary>
        private KeyListDataMode _dataMode = KeyListDataMode.Normal;
        /// <summary>
        /// Record of the Normal-mode tree including opened children. It stays null until LoadData
        /// or SetItems assigns it, and most methods that use it need one of those to have run
        /// first.
        /// </summary>
        private ObservableCollection<KeyListItemAdapter> _filteredItems;
        /// <summary>
        /// In Filtered mode these are the rows the grid shows. SetDataMode stores the caller's
        /// collection itself, so every insert or removal here also changes that caller's
        /// collection.
        /// </summary>
        private ObservableCollection<KeyListItemAdapter> _gridItems = new ObservableCollection<KeyListItemAdapter>();

        /// <summary>
        /// Starts true, so all keys are listed until GetKeyListBySystem receives false; while
        /// false, opening a node inserts only InStock and HandedOut keys into Entities.
        /// </summary>
        private bool _showAll = true;

        /// <summary>
        /// The collections and mode are set again to the same values as their initializers, so a
        /// new service starts in Normal mode with two empty lists and no _filteredItems.
        /// </summary>
        public KeyListService()
            : base(ListEntityType.KeyList)
        {
            _baseItems = new ObservableCollection<KeyListItemAdapter>();
            _gridItems = new ObservableCollection<KeyListItemAdapter>();
            _dataMode = KeyListDataMode.Normal;
        }

        /// <summary>
        /// Returns the live _gridItems reference rather than a copy, so a report sees whatever rows
        /// are currently open in Filtered mode.
        /// </summary>
        public ObservableCollection<KeyListItemAdapter> GetKeyListFilterForReport()
        {
            return _gridItems;
        }

        /// <summary>
        /// _gridItems becomes the caller's list, while _baseItems receives the same item references
        /// in its own collection. Example: given rows [L1, M1, M2], a later CloseNode on L1 removes
        /// M1 and M2 from _gridItems, but _baseItems still holds all three, so reopening L1 can
        /// copy them back.
        /// </summary>
        public void SetDataMode(ObservableCollection<KeyListItemAdapter> baseList, KeyListDataMode dataMode)
        {
            LogManager.LogTechnical("FILTERS RESET " + dataMode);

            _gridItems = baseList;

            // Cleared and refilled rather than replaced, so _baseItems stays the same collection
            // instance for the life of the service.
            _baseItems.Clear();
            for (int index = 0; index < baseList.Count; index++)
            {
                _baseItems.Add(baseList[index]);
            }

            _dataMode = dataMode;
        }

        /// <summary>
        /// Loads the key lines once, then reshapes Entities only when showAll changed or reset is
        /// true, and only in Normal mode; in Filtered mode the rows come back unchanged. The return
        /// value is the base class Entities collection itself, not a copy.
        /// </summary>
        public ObservableCollection<KeyListItemAdapter> GetKeyListBySystem(int idSystem, bool showAll, bool reset)
        {
            // Fill Entities.
            LoadData(idSystem);
            // LoadData returns at once while DataLoaded is set, so repeated calls keep the current
            // rows; Reset clears that flag to force a fresh read.
            var reloadItems = false;

            if (_showAll != showAll)
            {
                reloadItems = true;
            }
            // Stored before the rebuild because the branches below and later OpenNode calls read
            // _showAll to decide which keys to insert.
            _showAll = showAll;

            // A reset request forces the same rebuild as a change of showAll, even when the flag
            // itself did not change.
            if (!reloadItems && reset)
            {
                reloadItems = true;
            }

            if (reloadItems && _dataMode == KeyListDataMode.Normal)
            {
                // Remove elements based on the list config.
                if (!_showAll)
                {
                    // Broken, Lost and Planned keys are first gathered and removed afterwards,
                    // because removing from Entities inside the index loop would shift the
                    // following rows and skip one.
                    var electronicKeyToRemove = new ObservableCollection<KeyListItemAdapter>();
                    for (int index = 0; index < Entities.Count; index++)
                    {
                        // Remove electronic keys with specify status.
                        if (Entities[index].ID.ItemType == KeyListItemType.ElectronicKey || Entities[index].ID.ItemType == KeyListItemType.MechanicalKey)
                        {
                            if (Entities[index].Status == KeyStatus.Broken || Entities[index].Status == KeyStatus.Lost || Entities[index].Status == KeyStatus.Planned)
                            {
                                electronicKeyToRemove.Add(Entities[index]);
                            }
                        }
                    }

                    // Remove electronic keys items.
                    foreach (var item in electronicKeyToRemove)
                    {
                        RemoveEntity(item);
                    }

                    // Get Key Groups list, validate if the key group list has any key, if not we need to remove the openNode icon.
                    for (int index = 0; index < Entities.Count; index++)
                    {
                        if (Entities[index].ID.ItemType == KeyListItemType.KeyGroup)
                        {
                            // The last row fails this bound check, so a key group at the very end
                            // keeps its node state. For every other group, the electronic keys
                            // service is asked for its keys, and a group without any InStock or
                            // HandedOut key is set to None.
                            if (index + 1 < Entities.Count)
                            {
                                var kgroup = ((KeyListItemKeyGroupAdapter)Entities[index]).UnderlyingKeyGroup;
                                var kgroupList = new List<ElectronicKey>(ElectronicKeysService.GetElectronicKeysByKeyGroup(kgroup));
                                if (kgroupList.FindAll(e => (e.Status == KeyStatus.InStock || e.Status == KeyStatus.HandedOut)).Count == 0)
                                {
                                    Entities[index].NodeState = ListNodeState.None;
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Each row of _filteredItems either replaces the Entities row with the same ID
                    // and item type, or is inserted at the same position i. Keys that an earlier
                    // active-only pass removed from Entities are still in _filteredItems, so they
                    // come back this way.
                    for (var i = 0; i < _filteredItems.Count; i++)
                    {
                        var include = true;
                        for (var k = 0; k < Entities.Count; k++)
                        {
                            if (Entities[k].ID.ID == _filteredItems[i].ID.ID && Entities[k].ID.ItemType == _filteredItems[i].ID.ItemType)
                            {
                                include = false;
                                Entities[k] = _filteredItems[i];
                                break;
                            }
                        }

                        if (include)
                            Entities.Insert(i, _filteredItems[i]);

                        // Only opened key groups are refreshed here. Their current electronic keys
                        // are read again, and keys missing from _filteredItems are inserted after
                        // the group's row. Those inserts land after position i, and the loop
                        // re-reads _filteredItems.Count, so later iterations copy the new keys
                        // into Entities as well.
                        var keyGroupAdapter = _filteredItems[i];
                        if (keyGroupAdapter.ID.ItemType != KeyListItemType.KeyGroup)
                            continue;

                        if (keyGroupAdapter.NodeState != ListNodeState.Opened) continue;
                        var keyGroup = ((KeyListItemKeyGroupAdapter)keyGroupAdapter).UnderlyingKeyGroup;
                        LoadElectronicKeyData(keyGroup.IDSystem);
                        var newGroupElectronicKeys = ElectronicKeysService.GetElectronicKeysByKeyGroup(keyGroup);
                        // insertIndex is taken from the scan that finds the group's own row in
                        // _filteredItems. Example: with the group at position 4 and keys k = 0 and
                        // 1 missing, they go to positions 5 and 6.
                        var insertIndex = -1;
                        var groupCount = newGroupElectronicKeys.Count;
                        for (var k = 0; k < groupCount; k++)
                        {
                            var include2 = true;
                            for (var j = 0; j < _filteredItems.Count; j++)
                            {
                                if (_filteredItems[j].ID.ID == keyGroupAdapter.ID.ID)
                                {
                                    if (_filteredItems[j].ID.ItemType == KeyListItemType.KeyGroup)
                                    {
                                        insertIndex = j;
                                    }
                                }
                                if (_filteredItems[j].ID.ID == newGroupElectronicKeys[k].ID)
                                {
                                    if (_filteredItems[j].ID.ItemType == KeyListItemType.ElectronicKey)
                                    {
                                        include2 = false;
                                        break;
                                    }
                                }
                            }
                            if (include2)
                            {
                                _filteredItems.Insert(insertIndex + 1 + k, new KeyListItemElectronicKeyAdapter(newGroupElectronicKeys[k]));
                            }
                        }
                    }
                    // Key groups that an earlier active-only pass left at None get Closed again
                    // when ElectronicKeyQty is above zero. This restores the expand icon now that
                    // all keys can be shown.
                    for (int index = 0; index < Entities.Count; index++)
                    {
                        if (Entities[index].ID.ItemType == KeyListItemType.KeyGroup)
                        {
                            if (Entities[index].NodeState == ListNodeState.None)
                            {
                                if (((KeyListItemKeyGroupAdapter)Entities[index]).UnderlyingKeyGroup.ElectronicKeyQty > 0)
                                {
                                    Entities[index].NodeState = ListNodeState.Closed;
                                }
                            }
                        }
                    }

                }
            }
            return Entities;
        }

        /// <summary>
        /// Clearing DataLoaded makes the next LoadData read the key lines again. With forceReload
        /// that happens at once; otherwise the rows are emptied and reloaded on the next
        /// GetKeyListBySystem.
        /// </summary>
        public void Reset(int idSystem, bool forceReload)
        {
            DataLoaded = false;
            if (forceReload)
            {
                LoadData(idSystem);
            }
            else
            {
                ClearEntities();
            }
        }

        /// <summary>
        /// Allows to update adapters when some devices are modified since they were loaded to the list.
        /// </summary>
        /// <param name="element"></param>
        public void UpdateElement(object element)
        {
            // Update key in the list when it was changed.
            if (element is ElectronicKey electronicKey)
            {
                // Electronic keys are matched on ID, item type and DeviceType. A key with no row
                // in _filteredItems, or a null _filteredItems, ends the call. Only _filteredItems
                // receives the new adapter; Entities keeps its old row until a show-all rebuild
                // copies it over.
                var adapterElectronicKey = _filteredItems?.FirstOrDefault(e => e.ID.ID == electronicKey.ID && e.ID.ItemType == KeyListItemType.ElectronicKey && e.DeviceType == electronicKey.DeviceType);

                if (adapterElectronicKey == null)
                {
                    return;
                }

                var adapter = _filteredItems.FirstOrDefault(e => e.ID.ID == electronicKey.ID && e.ID.ItemType == KeyListItemType.ElectronicKey && e.DeviceType == electronicKey.DeviceType);
                // A fresh adapter is built from the changed key and stored at the old adapter's
                // index, so the row keeps its position; setting through the ObservableCollection
                // indexer raises a Replace change notification.
                var adapterItem = new KeyListItemElectronicKeyAdapter(electronicKey);

                var index = _filteredItems.IndexOf(adapter);
                _filteredItems[index] = adapterItem;
            }

            // Update key in the list when it was changed.
            if (element is MechanicalKey mechanicalKey)
            {
                // Mechanical keys are matched on ID and item type only, then replaced in place the
                // same way as electronic keys.
                var adapter = _filteredItems?.FirstOrDefault(e => e.ID.ID == mechanicalKey.ID && e.ID.ItemType == KeyListItemType.MechanicalKey);

                if (adapter == null)
                {
                    return;
                }

                var adapter2 = _filteredItems.First(e => e.ID.ID == mechanicalKey.ID && e.ID.ItemType == KeyListItemType.MechanicalKey);
                var adapterItem = new KeyListItemMechanicalKeyAdapter(mechanicalKey);

                var index = _filteredItems.IndexOf(adapter2);
                _filteredItems[index] = adapterItem;
            }
        }

        /// <summary>
        /// The new key line is appended at the end of both Entities and _filteredItems, so both
        /// lists keep the same top-level order; _filteredItems must already be assigned.
        /// </summary>
        public void CreateKeyLine(KeyListItemKeyLineAdapter keyLineAdapter)
        {
            LogManager.LogTechnical("RECEIVED NOTIF 2");
            AddEntity(keyLineAdapter);
            _filteredItems.Insert(_filteredItems.Count, keyLineAdapter);
        }

        public void DeleteKeyLine(KeyListItemKeyLineAdapter keyLineAdapter)
        {
            LogManager.LogTechnical("RECEIVED NOTIF 23");
            // If no KeyLine row with this ID exists, RemoveEntity receives a new empty adapter.
            // The removal from _filteredItems uses the adapter that was passed in, not the row
            // found in Entities.
            var adapterToDelete = new KeyListItemAdapter();
            for (int i = 0; i < Entities.Count; i++)
            {
                if (Entities[i].ID.ID == keyLineAdapter.ID.ID && Entities[i].ID.ItemType == KeyListItemType.KeyLine)
                {
                    adapterToDelete = Entities[i];
                    break;
                }
            }
            RemoveEntity(adapterToDelete);
            _filteredItems.Remove(keyLineAdapter);
        }

        /// <summary>
        /// _filteredItems becomes the caller's collection, and Entities is refilled with the same
        /// adapter instances, so a later show-all rebuild in GetKeyListBySystem starts from exactly
        /// this set.
        /// </summary>
        public void SetItems(ObservableCollection<KeyListItemAdapter> keyListItems)
        {
            _filteredItems = keyListItems;
            ClearEntities();
            foreach (var item in keyListItems)
            {
                AddEntity(item);
            }
        }

        /// <summary>
        /// The new key is not inserted directly. Its key line is opened, or closed and opened
        /// again, so the key is read from the mechanical keys service together with its siblings.
        /// </summary>
        public void CreateMechanicalKey(KeyListItemMechanicalKeyAdapter mechanicalKeyAdapter)
        {
            LogManager.LogTechnical("RECEIVED NOTIF 1");
            OpenNodeForCreateAndDelete(mechanicalKeyAdapter);
        }

        public void DeleteMechanicalKey(KeyListItemMechanicalKeyAdapter mechanicalKeyAdapter)
        {
            // Removes the key's row from Entities, matched on ID and MechanicalKey type, then
            // refreshes the parent key line so the remaining keys are read again. If no row
            // matches, RemoveEntity receives a new empty adapter.
            var adapterToDelete = new KeyListItemAdapter();
            for (int i = 0; i < Entities.Count; i++)
            {
                if (Entities[i].ID.ID == mechanicalKeyAdapter.ID.ID && Entities[i].ID.ItemType == KeyListItemType.MechanicalKey)
                {
                    adapterToDelete = Entities[i];
                    break;
                }
            }
            RemoveEntity(adapterToDelete);

            LogManager.LogTechnical("RECEIVED NOTIF 2");
            OpenNodeForCreateAndDelete(mechanicalKeyAdapter);
        }

        public void DeleteElectronicKey(KeyListItemElectronicKeyAdapter electronicKeyAdapter)
        {
            // Only the Entities row matching ID and ElectronicKey type is removed; unlike a
            // mechanical key deletion, no parent node is reopened.
            var adapterToDelete = new KeyListItemAdapter();
            for (int i = 0; i < Entities.Count; i++)
            {
                if (Entities[i].ID.ID == electronicKeyAdapter.ID.ID && Entities[i].ID.ItemType == KeyListItemType.ElectronicKey)
                {
                    adapterToDelete = Entities[i];
                    break;
                }
            }
            RemoveEntity(adapterToDelete);
        }

        /// <summary>
        /// Refreshes the old key line first and the new one second. A closed line is simply opened;
        /// an opened line is closed and reopened so its children are read again. Each loop handles
        /// only the first matching row.
        /// </summary>
        public void UpdateMechanicalKeyFromKeyLine(int idOldKeyLine, int idNewKeyLine)
        {
            LogManager.LogTechnical("Update Mechanical Key");
            for (int index = 0; index < Entities.Count; index++)
            {
                if (Entities[index].ID.ItemType == KeyListItemType.KeyLine)
                {
                    if (Entities[index].ID.ID == idOldKeyLine)
                    {
                        LogManager.LogTechnical("Old Key Line inicial: ");
                        LogManager.LogTechnical("Old Key Line found");
                        if (Entities[index].NodeState != ListNodeState.Opened)
                        {
                            OpenNode((KeyListItemKeyLineAdapter)Entities[index]);
                            LogManager.LogTechnical("Old Key Line original: ");
                            break;
                        }
                        else
                        {
                            CloseNode((KeyListItemKeyLineAdapter)Entities[index]);
                            LogManager.LogTechnical("Old Key Line Closed: ");
                            OpenNode((KeyListItemKeyLineAdapter)Entities[index]);
                            LogManager.LogTechnical("Old Key Line original: ");
                            break;
                        }
                    }
                }
            }

            // The search starts over from the top because refreshing the old line may have
            // inserted or removed rows, which shifts every index below it.
            for (int index = 0; index < Entities.Count; index++)
            {
                if (Entities[index].ID.ItemType == KeyListItemType.KeyLine)
                {
                    if (Entities[index].ID.ID == idNewKeyLine)
                    {
                        LogManager.LogTechnical("New key line: ");
                        if (Entities[index].NodeState != ListNodeState.Opened)
                        {
                            OpenNode((KeyListItemKeyLineAdapter)Entities[index]);
                            LogManager.LogTechnical("Old Key Line original: ");
                            break;
                        }
                        else
                        {
                            CloseNode((KeyListItemKeyLineAdapter)Entities[index]);
                            LogManager.LogTechnical("Old Key Line Closed: ");
                            OpenNode((KeyListItemKeyLineAdapter)Entities[index]);
                            LogManager.LogTechnical("Old Key Line original: ");
                            break;
                        }
                    }
                }
            }


        }

        /// <summary>
        /// Opens a key line in place, first with its mechanical keys and then with its key groups.
        /// In Normal mode rows go into Entities and, if missing, into _filteredItems; in Filtered
        /// mode they are copied from _baseItems into _gridItems. Any exception is logged, shown
        /// with the ERR_103 text and followed by ReloadKeyLines.
        /// </summary>
        public void OpenNode(KeyListItemKeyLineAdapter keyLineAdapter)
        {
            try
            {
                var keyLine = keyLineAdapter.UnderlyingKeyLine;

                // indexKeyLineOnEntities is the line's row in the list GetListItemIndex picks.
                // keyLineMecanicalIndex starts at -1 and moves up as mechanical key rows are
                // placed under the line; the key group part later uses it as an offset.
                var indexKeyLineOnEntities = -1;
                var keyLineMecanicalIndex = -1;

                //Remove node from KeyLine
                if (keyLine.MechanicalKeyQty == 0)
                {
                    // A line with no mechanical keys loses its expand icon here; if it has key
                    // groups, the key group part below sets it to Opened again.
                    if (keyLineAdapter.NodeState != ListNodeState.None)
                        keyLineAdapter.NodeState = ListNodeState.None;
                }

                // open mechanical keys
                if (keyLine.MechanicalKeyQty > 0)
                {
                    if (_dataMode == KeyListDataMode.Normal)
                    {
                        // Runs first so the service has been asked for the whole system before
                        // GetMechanicalKeysByKeyLine returns this line's keys.
                        LoadMechanicalKeyData(keyLine.IDSystem);
                        var newMechanicalKeys = MechanicalKeysService.GetMechanicalKeysByKeyLine(keyLine);
                        indexKeyLineOnEntities = GetListItemIndex(keyLineAdapter);
                        for (var i = 0; i < newMechanicalKeys.Count; i++)
                        {
                            var insert = true;
                            // A key that already has a row under this line gets a new adapter in
                            // place and raises keyLineMecanicalIndex, so an already opened line is
                            // refreshed rather than duplicated.
                            for (var j = 0; j < Entities.Count; j++)
                            {
                                if (Entities[j].ID.ItemType == KeyListItemType.MechanicalKey)
                                {
                                    if (((KeyListItemMechanicalKeyAdapter)Entities[j]).UnderlyingMechanicalKey.IDKeyLine == keyLineAdapter.ID.ID)
                                    {
                                        if (newMechanicalKeys[i].ID == Entities[j].ID.ID)
                                        {
                                            insert = false;
                                            keyLineMecanicalIndex++;
                                            Entities[j] = new KeyListItemMechanicalKeyAdapter(newMechanicalKeys[i]);
                                            break;
                                        }
                                    }
                                }
                            }
                            if (!insert)
                                continue;

                            // The same scan finds the line's position in _filteredItems; a missing
                            // key goes to that position plus one plus i. Example: with the line at
                            // position 2, the third key (i = 2) goes to position 5.
                            var include = true;
                            var indexKeyLine = -1;
                            for (var k = 0; k < _filteredItems.Count; k++)
                            {
                                if (_filteredItems[k].ID.ID == keyLineAdapter.ID.ID)
                                {
                                    if (_filteredItems[k].ID.ItemType == KeyListItemType.KeyLine)
                                    {
                                        indexKeyLine = k;
                                    }
                                }

                                if (_filteredItems[k].ID.ID == newMechanicalKeys[i].ID)
                                {
                                    if (_filteredItems[k].ID.ItemType == KeyListItemType.MechanicalKey)
                                    {
                                        include = false;
                                        break;
                                    }
                                }
                            }

                            if (include)
                            {
                                _filteredItems.Insert(indexKeyLine + 1 + i, new KeyListItemMechanicalKeyAdapter(newMechanicalKeys[i]));
                            }

                            // With show-all, each new key goes to the line's index + 1 + i in
                            // Entities, in the service's order. Otherwise only HandedOut and
                            // InStock keys are inserted, one after another. keyLineMecanicalIndex
                            // moves from -1 to 0 before the first insert, which lands at line
                            // index + 1; the next lands at + 2.
                            if (_showAll)
                            {
                                InsertEntity(indexKeyLineOnEntities + 1 + i, new KeyListItemMechanicalKeyAdapter(newMechanicalKeys[i]));
                            }
                            else
                            {
                                if (newMechanicalKeys[i].Status != KeyStatus.HandedOut && newMechanicalKeys[i].Status != KeyStatus.InStock)
                                    continue;
                                if (keyLineMecanicalIndex < 0)
                                    keyLineMecanicalIndex = 0;
                                InsertEntity(indexKeyLineOnEntities + 1 + keyLineMecanicalIndex, new KeyListItemMechanicalKeyAdapter(newMechanicalKeys[i]));
                                keyLineMecanicalIndex++;
                            }
                        }

                        // With show-all, the node opens whenever the line has mechanical keys. In
                        // active-only mode it opens only when keyLineMecanicalIndex ends above
                        // zero: one inserted key takes it from -1 to 1, but a single refreshed key
                        // leaves it at 0.
                        if (_showAll)
                        {
                            if (keyLine.MechanicalKeyQty > 0)
                            {
                                if (keyLineAdapter.NodeState != ListNodeState.Opened)
                                    keyLineAdapter.NodeState = ListNodeState.Opened;
                            }
                        }
                        else
                        {
                            if (keyLineMecanicalIndex > 0)
                            {
                                if (keyLineAdapter.NodeState != ListNodeState.Opened)
                                    keyLineAdapter.NodeState = ListNodeState.Opened;
                            }
                        }
                    }

                    // Copies each of this line's mechanical keys from _baseItems into _gridItems.
                    // A grid row with the same ID is replaced by the base row; otherwise the base
                    // row is inserted just below the previous one. indexKeyLineOnEntities advances
                    // for every key either way, so inserted keys keep their _baseItems order.
                    if (_dataMode == KeyListDataMode.Filtered)
                    {
                        LogManager.LogTechnical("FILTER CODE");
                        indexKeyLineOnEntities = GetListItemIndex(keyLineAdapter);

                        for (var z = 0; z < _baseItems.Count; z++)
                        {
                            if (_baseItems[z].ID.ItemType == KeyListItemType.MechanicalKey)
                            {
                                if (((KeyListItemMechanicalKeyAdapter)_baseItems[z]).UnderlyingMechanicalKey.IDKeyLine == keyLineAdapter.ID.ID)
                                {
                                    var include = false;
                                    for (var x = 0; x < _gridItems.Count; x++)
                                    {
                                        if (_gridItems[x].ID.ItemType == KeyListItemType.MechanicalKey)
                                        {
                                            if (((KeyListItemMechanicalKeyAdapter)_gridItems[x]).UnderlyingMechanicalKey.IDKeyLine == keyLineAdapter.ID.ID)
                                            {
                                                if (_baseItems[z].ID.ID == _gridItems[x].ID.ID)
                                                {
                                                    include = true;
                                                    _gridItems[x] = _baseItems[z];
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                    if (!include)
                                    {
                                        _gridItems.Insert(indexKeyLineOnEntities + 1, _baseItems[z]);
                                    }
                                    indexKeyLineOnEntities++;
                                }
                            }
                        }
                    }
                }


                // Open Key Group
                if (keyLine.KeyGroupQty > 0
                    )
                {
                    // Any line with key groups is marked Opened before its groups are placed.
                    if (keyLineAdapter.NodeState != ListNodeState.Opened)
                        keyLineAdapter.NodeState = ListNodeState.Opened;
                    if (_dataMode == KeyListDataMode.Normal)
                    {
                        LoadKeyGroupData(keyLine.IDSystem);
                        var newKeyGroups = KeyGroupsService.GetKeyGroupsByKeyLine(keyLine);

                        // If no mechanical keys were handled above, the line's index has not been
                        // looked up yet, so it is fetched here.
                        if (indexKeyLineOnEntities == -1)
                        {
                            indexKeyLineOnEntities = GetListItemIndex(keyLineAdapter);
                        }

                        if (_showAll)
                        {
                            //Primero se hace la inserción de las key groups ya que estas si estaran visibles en modo All
                            indexKeyLineOnEntities = indexKeyLineOnEntities + keyLine.MechanicalKeyQty;

                            // Groups are placed after MechanicalKeyQty rows below the line.
                            // Example: a line at row 3 with 2 mechanical keys puts its first group
                            // at row 6 and its second at row 7.
                            var newKeyGroupsCount = newKeyGroups.Count;
                            for (int i = 0; i < newKeyGroupsCount; i++)
                            {
                                var include = true;
                                var indexKeyLine = -1;
                                for (var k = 0; k < _filteredItems.Count; k++)
                                {
                                    if (_filteredItems[k].ID.ID == keyLineAdapter.ID.ID)
                                    {
                                        if (_filteredItems[k].ID.ItemType == KeyListItemType.KeyLine)
                                        {
                                            indexKeyLine = k;
                                        }
                                    }

                                    if (_filteredItems[k].ID.ID == newKeyGroups[i].ID)
                                    {
                                        if (_filteredItems[k].ID.ItemType == KeyListItemType.KeyGroup)
                                        {
                                            include = false;
                                            break;
                                        }
                                    }
                                }

                                // _filteredItems gets only groups it lacks, placed after the line
                                // at offset i, while Entities receives a new adapter for every
                                // group.
                                if (include)
                                {
                                    _filteredItems.Insert(indexKeyLine + 1 + i, new KeyListItemKeyGroupAdapter(newKeyGroups[i]));
                                }

                                InsertEntity(indexKeyLineOnEntities + 1 + i, new KeyListItemKeyGroupAdapter(newKeyGroups[i]));

                                // Single throws when the group is absent from _filteredItems or
                                // appears more than once; the catch ignores that, and the loop
                                // continues with the next group.
                                try
                                {
                                    ((KeyListItemKeyGroupAdapter)_filteredItems.Single(e => e.ID.ID == newKeyGroups[i].ID && e.ID.ItemType == KeyListItemType.KeyGroup)).NodeState = ListNodeState.Opened;
                                }
                                catch (Exception exp)
                                {
                                    //Si pilla excepción es por que el elemento no hace parte de los elementos visibles en la lista.
                                }
                            }
                        }
                        else
                        {
                            // In active-only mode, groups go after the mechanical keys actually
                            // placed. keyLineMecanicalIndex is raised from -1 to 0 when no key was
                            // handled, then added to the line's index.
                            if (keyLineMecanicalIndex == -1)
                                keyLineMecanicalIndex++;
                            indexKeyLineOnEntities = indexKeyLineOnEntities + keyLineMecanicalIndex;

                            var newKeyGroupsCount = newKeyGroups.Count;
                            for (int i = 0; i < newKeyGroupsCount; i++)
                            {
                                // A group whose electronic keys are all Broken, Lost or Planned
                                // gets NodeState None. A group with no keys matches too, because
                                // zero counted equals zero keys.
                                var keyGroupAdapter = new KeyListItemKeyGroupAdapter(newKeyGroups[i]);
                                var keyCount = 0;
                                var groupElectronicKeys = ElectronicKeysService.GetElectronicKeysByKeyGroup(newKeyGroups[i]);
                                foreach (var eKey in groupElectronicKeys)
                                {
                                    if (eKey.Status == KeyStatus.Broken || eKey.Status == KeyStatus.Lost || eKey.Status == KeyStatus.Planned)
                                    {
                                        keyCount++;
                                    }
                                }
                                if (keyCount == groupElectronicKeys.Count)
                                {
                                    keyGroupAdapter.NodeState = ListNodeState.None;
                                }


                                // Placement in _filteredItems follows the show-all branch: the
                                // line's position from the scan, plus one, plus i.
                                var include = true;
                                var indexKeyLine = -1;
                                for (var k = 0; k < _filteredItems.Count; k++)
                                {
                                    if (_filteredItems[k].ID.ID == keyLineAdapter.ID.ID)
                                    {
                                        if (_filteredItems[k].ID.ItemType == KeyListItemType.KeyLine)
                                        {
                                            indexKeyLine = k;
                                        }
                                    }

                                    if (_filteredItems[k].ID.ID == keyGroupAdapter.ID.ID)
                                    {
                                        if (_filteredItems[k].ID.ItemType == KeyListItemType.KeyGroup)
                                        {
                                            include = false;
                                            break;
                                        }
                                    }
                                }

                                if (include)
                                {
                                    _filteredItems.Insert(indexKeyLine + 1 + i, keyGroupAdapter);
                                }


                                InsertEntity(indexKeyLineOnEntities + 1 + i, keyGroupAdapter);

                                if (keyLineAdapter.NodeState != ListNodeState.Opened)
                                {
                                    keyLineAdapter.NodeState = ListNodeState.Opened;

                                    try
                                    {
                                        ((KeyListItemKeyGroupAdapter)_filteredItems.Single(e => e.ID.ID == keyLineAdapter.ID.ID && e.ID.ItemType == KeyListItemType.KeyGroup)).NodeState = ListNodeState.Opened;

                                    }
                                    catch (Exception exp)
                                    {
                                        //Si pilla excepción es por que el elemento no hace parte de los elementos visibles en la lista.

                                    }
                                }
                            }
                        }
                    }

                    // Copies every key group of this line from _baseItems into _gridItems, below
                    // the line and any mechanical keys inserted before. Groups with an expand icon
                    // are reset to Closed, because their electronic keys are not copied here.
                    if (_dataMode == KeyListDataMode.Filtered)
                    {
                        LogManager.LogTechnical("FILTER CODE");
                        if (indexKeyLineOnEntities == -1)
                        {
                            indexKeyLineOnEntities = GetListItemIndex(keyLineAdapter);
                        }

                        for (var z = 0; z < _baseItems.Count; z++)
                        {
                            if (_baseItems[z].ID.ItemType == KeyListItemType.KeyGroup)
                            {
                                if (((KeyListItemKeyGroupAdapter)_baseItems[z]).UnderlyingKeyGroup.IDKeyLine == keyLineAdapter.ID.ID)
                                {
                                    if (_baseItems[z].NodeState != ListNodeState.None)
                                        _baseItems[z].NodeState = ListNodeState.Closed;
                                    _gridItems.Insert(indexKeyLineOnEntities + 1, _baseItems[z]);
                                    indexKeyLineOnEntities++;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // After a failure, the error is logged, the ERR_103 text is shown, and
                // ReloadKeyLines leaves only key lines in the list.
                LogManager.LogException(ex);
                MessageDialogManager.ShowError(LanguageManager["ERR_103"]);
                ReloadKeyLines();
            }
        }

        /// <summary>
        /// Opens a key group with its electronic keys, right below the group's row. Normal mode
        /// reads the keys from the electronic keys service into Entities and _filteredItems;
        /// Filtered mode copies the group's keys from _baseItems into _gridItems.
        /// </summary>
        public void OpenNode(KeyListItemKeyGroupAdapter keyGroupAdapter)
        {
            try
            {
                LogManager.LogTechnical("Opening key group");
                var keyGroup = keyGroupAdapter.UnderlyingKeyGroup;

                var indexKeyGroupOnEntitities = -1;
                if (keyGroup.ElectronicKeyQty > 0)
                {
                    LogManager.LogTechnical("Key group has electronic keys");
                    if (_dataMode == KeyListDataMode.Normal)
                    {
                        LogManager.LogTechnical("Loading electronic keys");
                        LoadElectronicKeyData(keyGroup.IDSystem);
                        var newElectronicKeys = ElectronicKeysService.GetElectronicKeysByKeyGroup(keyGroup);

                        indexKeyGroupOnEntitities = GetListItemIndex(keyGroupAdapter);

                        var count = newElectronicKeys.Count;
                        // keyGroupCount counts keys inserted in active-only mode. Starting at
                        // zero, the first InStock or HandedOut key goes to the group's index + 1
                        // and the next to + 2, so skipped keys leave no gaps.
                        var keyGroupCount = 0;
                        for (int i = 0; i < count; i++)
                        {
                            var include = true;
                            var indexKeyGroup = -1;
                            for (var j = 0; j < _filteredItems.Count; j++)
                            {
                                if (_filteredItems[j].ID.ID == keyGroupAdapter.ID.ID)
                                {
                                    if (_filteredItems[j].ID.ItemType == KeyListItemType.KeyGroup)
                                    {
                                        indexKeyGroup = j;
                                    }
                                }

                                if (_filteredItems[j].ID.ID == newElectronicKeys[i].ID)
                                {
                                    if (_filteredItems[j].ID.ItemType == KeyListItemType.ElectronicKey)
                                    {
                                        include = false;
                                        break;
                                    }
                                }
                            }

                            // _filteredItems gets a row for each key it lacks, at the group's
                            // position plus one plus i.
                            if (include)
                            {
                                _filteredItems.Insert(indexKeyGroup + 1 + i, new KeyListItemElectronicKeyAdapter(newElectronicKeys[i]));
                            }

                            if (_showAll)
                            {
                                InsertEntity(indexKeyGroupOnEntitities + 1 + i, new KeyListItemElectronicKeyAdapter(newElectronicKeys[i]));
                            }
                            else
                            {
                                if (newElectronicKeys[i].Status != KeyStatus.InStock && newElectronicKeys[i].Status != KeyStatus.HandedOut)
                                    continue;
                                InsertEntity(indexKeyGroupOnEntitities + 1 + keyGroupCount, new KeyListItemElectronicKeyAdapter(newElectronicKeys[i]));
                                keyGroupCount++;
                            }
                        }
                        // With show-all, the node opens whenever the group has electronic keys. In
                        // active-only mode it opens only when at least one key was inserted, so a
                        // group whose keys are all Broken, Lost or Planned keeps its previous
                        // state.
                        if (_showAll)
                        {
                            if (keyGroup.ElectronicKeyQty > 0)
                            {
                                if (keyGroupAdapter.NodeState != ListNodeState.Opened)
                                    keyGroupAdapter.NodeState = ListNodeState.Opened;
                            }
                        }
                        else
                        {
                            if (keyGroupCount > 0)
                            {
                                if (keyGroupAdapter.NodeState != ListNodeState.Opened)
                                    keyGroupAdapter.NodeState = ListNodeState.Opened;
                            }
                        }
                    }

                    if (_dataMode == KeyListDataMode.Filtered)
                    {
                        LogManager.LogTechnical("FILTER CODE");
                        // Each _baseItems electronic key whose IDKeyGroup equals the group's ID is
                        // inserted just below the previous one, so the keys keep their _baseItems
                        // order.
                        indexKeyGroupOnEntitities = GetListItemIndex(keyGroupAdapter);

                        for (var z = 0; z < _baseItems.Count; z++)
                        {
                            if (_baseItems[z].ID.ItemType == KeyListItemType.ElectronicKey)
                            {
                                if (((KeyListItemElectronicKeyAdapter)_baseItems[z]).UnderlyingElectronicKey.IDKeyGroup == keyGroupAdapter.ID.ID)
                                {
                                    _gridItems.Insert(indexKeyGroupOnEntitities + 1, _baseItems[z]);
                                    indexKeyGroupOnEntitities++;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Same recovery as for key lines: log the error, show the ERR_103 text, and fall
                // back to key lines only.
                LogManager.LogException(ex);
                MessageDialogManager.ShowError(LanguageManager["ERR_103"]);
                ReloadKeyLines();
            }
        }

        /// <summary>
        /// Closes a key line by removing every row between it and the next key line, which takes
        /// its mechanical keys, its key groups and their electronic keys together.
        /// </summary>
        public void CloseNode(KeyListItemKeyLineAdapter keyLineAdapter)
        {
            try
            {
                LogManager.LogTechnical("Key Node Close");

                var keyLine = keyLineAdapter.UnderlyingKeyLine;
                var indexKeyLine = GetListItemIndex(keyLineAdapter);

                // Children are counted in _gridItems in both modes, from the row after the line up
                // to the next KeyLine row or the end. Example: [L1, M1, G1, E1, L2] with L1 at
                // index 0 gives childCount 3.
                var childIndex = indexKeyLine + 1;
                var childCount = 0;
                var lastIndex = _gridItems.Count;
                while (childIndex < lastIndex)
                {
                    if (_gridItems[childIndex].ID.ItemType == KeyListItemType.KeyLine)
                    {
                        break;
                    }

                    childCount++;
                    childIndex++;
                }

                if (_dataMode == KeyListDataMode.Normal)
                {
                    LogManager.LogTechnical("Removing Entities");
                    // In _filteredItems the line is marked Closed and the rows after it are
                    // removed up to the next key line, so a later show-all rebuild does not bring
                    // them back. Entities then loses childCount rows after the line.
                    for (int i = 0; i < _filteredItems.Count; i++)
                    {
                        var removed = false;
                        if (_filteredItems[i].ID.ID == keyLineAdapter.ID.ID && _filteredItems[i].ID.ItemType == KeyListItemType.KeyLine)
                        {
                            _filteredItems[i].NodeState = ListNodeState.Closed;
                            removed = true;
                        }

                        if (removed)
                        {
                            while (i + 1 < _filteredItems.Count && _filteredItems[i + 1].ID.ItemType != KeyListItemType.KeyLine)
                            {
                                _filteredItems.RemoveAt(i + 1);
                            }

                            break;
                        }
                    }

                    RemoveEntitiesAt(indexKeyLine + 1, childCount);
                }

                if (_dataMode == KeyListDataMode.Filtered)
                {
                    LogManager.LogTechnical("FILTER CODE");

                    // Removing at the same index childCount times works because each removal
                    // shifts the next child into that position.
                    for (int i = 0; i < childCount; i++)
                    {
                        _gridItems.RemoveAt(indexKeyLine + 1);
                    }
                }

            }
            catch (Exception ex)
            {
                LogManager.LogException(ex);
                MessageDialogManager.ShowError(LanguageManager["ERR_103"]);
                ReloadKeyLines();
            }
        }

        /// <summary>
        /// Closes a key group by removing the run of ElectronicKey rows directly below it; the run
        /// ends at the first row of any other type.
        /// </summary>
        public void CloseNode(KeyListItemKeyGroupAdapter keyGroupAdapter)
        {
            try
            {
                LogManager.LogTechnical("Key Node Close");

                var keyGroup = keyGroupAdapter.UnderlyingKeyGroup;
                var indexKeyGroup = GetListItemIndex(keyGroupAdapter);

                var childIndex = indexKeyGroup + 1;
                var childCount = 0;
                var lastIndex = _gridItems.Count;

                // Example: [L1, G1, E1, E2, G2] with G1 at index 1 counts E1 and E2, then stops at
                // G2, giving childCount 2.
                while (childIndex < lastIndex)
                {
                    if (_gridItems[childIndex].ID.ItemType != KeyListItemType.ElectronicKey)
                    {
                        break;
                    }
                    childCount++;
                    childIndex++;
                }

                if (_dataMode == KeyListDataMode.Normal)
                {
                    LogManager.LogTechnical("Removing Entities");
                    for (int i = 0; i < _filteredItems.Count; i++)
                    {
                        var removed = false;
                        if (_filteredItems[i].ID.ID == keyGroupAdapter.ID.ID && _filteredItems[i].ID.ItemType == KeyListItemType.KeyGroup)
                        {
                            _filteredItems[i].NodeState = ListNodeState.Closed;
                            removed = true;
                        }

                        if (removed)
                        {
                            // In _filteredItems the group is marked Closed and only the following
                            // ElectronicKey rows are dropped, so sibling groups and the next key
                            // line stay.
                            while (i + 1 < _filteredItems.Count && _filteredItems[i + 1].ID.ItemType == KeyListItemType.ElectronicKey)
                            {
                                _filteredItems.RemoveAt(i + 1);
                            }

                            break;
                        }
                    }

                    RemoveEntitiesAt(indexKeyGroup + 1, childCount);
                }

                if (_dataMode == KeyListDataMode.Filtered)
                {
                    LogManager.LogTechnical("FILTER CODE");

                    for (int i = 0; i < childCount; i++)
                    {
                        _gridItems.RemoveAt(indexKeyGroup + 1);
                    }
                }
            }
            catch (Exception ex)
            {
                LogManager.LogException(ex);
                MessageDialogManager.ShowError(LanguageManager["ERR_103"]);
                ReloadKeyLines();
            }
        }

        #region Private Region

        /// <summary>
        /// Entities and a new _filteredItems get the same key line adapter for each key line of the
        /// system. DataLoaded is set only after the loop, so an exception leaves it false and the
        /// next call tries again; finally always clears LoadingData.
        /// </summary>
        private void LoadData(int idSystem)
        {
            if (DataLoaded)
                return;

            try
            {
                LoadingData = true;

                var keyLines = KeyLinesService.GetKeyLinesBySystem(idSystem);
                var keyLinesCount = keyLines.Count;
                LogManager.LogTechnical("Loading Keylines from system list: " + keyLinesCount);
                ClearEntities();

                _filteredItems = new ObservableCollection<KeyListItemAdapter>();

                for (var i = 0; i < keyLinesCount; i++)
                {
                    var keyLine = new KeyListItemKeyLineAdapter(keyLines[i]);
                    AddEntity(keyLine);
                    _filteredItems.Add(keyLine);
                }

                DataLoaded = true;
            }
            finally
            {
                LoadingData = false;
            }
        }

        /// <summary>
        /// Does nothing once the mechanical keys service reports DataLoaded. Otherwise it raises
        /// LoadingData and asks that service for all keys of the system before any lookup by key
        /// line.
        /// </summary>
        private void LoadMechanicalKeyData(int idSystem)
        {
            if (MechanicalKeysService.DataLoaded)
                return;
            try
            {
                LoadingData = true;
                LogManager.LogTechnical("Loading mechanical keys from system list");
                var list = MechanicalKeysService.GetMechanicalKeysBySystem(idSystem);
            }
            finally
            {
                LoadingData = false;
            }
        }

        /// <summary>
        /// Same pattern for key groups: skipped once the key groups service reports DataLoaded,
        /// otherwise it asks for the system's groups with LoadingData raised.
        /// </summary>
        private void LoadKeyGroupData(int idSystem)
        {
            if (KeyGroupsService.DataLoaded)
                return;
            try
            {
                LoadingData = true;

                LogManager.LogTechnical("Loading key groups from system list");

                var list = KeyGroupsService.GetKeyGroupsBySystem(idSystem);
            }
            finally
            {
                LoadingData = false;
            }
        }

        /// <summary>
        /// Same pattern for electronic keys, used before GetElectronicKeysByKeyGroup both when
        /// opening groups and when refreshing opened groups.
        /// </summary>
        private void LoadElectronicKeyData(int idSystem)
        {
            if (ElectronicKeysService.DataLoaded)
                return;

            try
            {
                LoadingData = true;

                LogManager.LogTechnical("Loading electronic keys from system list");
                var listElectronicKeys = ElectronicKeysService.GetElectronicKeysBySystem(idSystem);
            }
            finally
            {
                LoadingData = false;
            }
        }

        /// <summary>
        /// Returns the row's index in Entities in Normal mode or in _gridItems in Filtered mode. A
        /// missing row gives -1, so inserts computed as index + 1 + i then start at row i.
        /// </summary>
        private int GetListItemIndex(KeyListItemKeyLineAdapter keyLine)
        {
            if (_dataMode == KeyListDataMode.Normal)
            {
                return Entities.IndexOf(keyLine);
            }

            return _gridItems.IndexOf(keyLine);
        }

        /// <summary>
        /// Same mode-dependent lookup for a key group row.
        /// </summary>
        private int GetListItemIndex(KeyListItemKeyGroupAdapter keyGroup)
        {
            if (_dataMode == KeyListDataMode.Normal)
            {
                return Entities.IndexOf(keyGroup);
            }

            return _gridItems.IndexOf(keyGroup);
        }

        /// <summary>
        /// Recovery path after a failed open or close that leaves only key lines in the list.
        /// Normal mode takes the system ID from the first row, which must be a key line adapter,
        /// and reads the key lines again. Filtered mode refills _gridItems with the key lines of
        /// _baseItems. An empty list returns early, and finally still clears LoadingData.
        /// </summary>
        private void ReloadKeyLines()
        {
            try
            {
                LoadingData = true;
                LogManager.LogTechnical("cached lists cleared - reloading lists");
                if (_dataMode == KeyListDataMode.Normal)
                {
                    LogManager.LogTechnical("normal mode lists");
                    if (Entities.Count == 0)
                        return;
                    var idSystem = ((KeyListItemKeyLineAdapter)Entities[0]).UnderlyingKeyLine.IDSystem;

                    LogManager.LogTechnical("Idsistem");

                    var keyLines = KeyLinesService.GetKeyLinesBySystem(idSystem);
                    var keyLinesCount = keyLines.Count;

                    LogManager.LogTechnical("Key lines from system list: " + keyLinesCount);
                    ClearEntities();

                    for (var i = 0; i < keyLinesCount; i++)
                    {
                        var keyLine = new KeyListItemKeyLineAdapter(keyLines[i]);
                        AddEntity(keyLine);
                    }
                    LogManager.LogTechnical("FILTER RESET");
                }

                if (_dataMode == KeyListDataMode.Filtered)
                {
                    LogManager.LogTechnical("filtered lists");
                    if (_gridItems.Count == 0)
                        return;
                    _gridItems.Clear();
                    for (var i = 0; i < _baseItems.Count; i++)
                    {
                        if (_baseItems[i].ID.ItemType == KeyListItemType.KeyLine)
                        {
                            _gridItems.Add(_baseItems[i]);
                        }
                    }
                }
            }
            finally
            {
                LoadingData = false;
            }
        }

        /// <summary>
        /// Finds the key line that owns the mechanical key and refreshes it. A closed line is
        /// opened; an opened line is closed and reopened so its keys are read again. Only the first
        /// matching line is touched.
        /// </summary>
        private void OpenNodeForCreateAndDelete(KeyListItemMechanicalKeyAdapter mechanicalKey)
        {
            for (int index = 0; index < Entities.Count; index++)
            {
                if (Entities[index].ID.ItemType == KeyListItemType.KeyLine)
                {
                    if (Entities[index].ID.ID == mechanicalKey.UnderlyingMechanicalKey.IDKeyLine)
                    {
                        LogManager.LogTechnical("Old Key Line ID: ");
                        if (Entities[index].NodeState != ListNodeState.Opened)
                        {
                            OpenNode((KeyListItemKeyLineAdapter)Entities[index]);
                            LogManager.LogTechnical("Old Key Line original: ");
                            break;
                        }
                        else
                        {
                            CloseNode((KeyListItemKeyLineAdapter)Entities[index]);
                            LogManager.LogTechnical("Old Key Line Closed: ");
                            OpenNode((KeyListItemKeyLineAdapter)Entities[index]);
                            LogManager.LogTechnical("Old Key Line original: ");
                            break;
                        }
                    }
                }
            }
        }

        #endregion
    }
}
