/*
 * Builds the list of replacement keys shown when an electronic key is broken or lost.
 * GetKeyListForBrokenLostBySystem records the key being replaced and forces LoadData to rebuild
 * the list. LoadData keeps only the key groups on that key's key line that hold at least one
 * usable key, and adds each one already opened. OpenNode inserts a group's usable keys directly
 * after it, so the list is flat, with each group followed by its keys. CloseNode removes that run
 * of keys again, and any failure while opening or closing shows an error and falls back to
 * RebuildKeyGroups.
 */
using ElvoTor.DataModel;
using ElvoTor.DataModel.Lists.KeyList;
using ElvoTor.Services.Base;
using ElvoTor.Services.Interfaces;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Types.Keys;
using ElvoTor.Types.Lists;
using ElvoTor.Types.UI;
using ElvoTor.Utils.DependencyInjection;
using System;
using System.Collections.ObjectModel;

namespace ElvoTor.Services
{
    /// <summary>
    /// Lists key groups on the key line of a broken or lost key that hold at least one usable
    /// replacement key, each opened onto those keys. A key counts as usable when it
    /// is not the key being replaced, is programmed in functional mode and is in stock or handed
    /// out; a dynamic key also needs another dynamic key.
    /// </summary>
    public class KeyListBrokenLostService : DataServiceBase<KeyListItemAdapter, KeyListItemID>, IKeyListBrokenLostService
    {
        /// <summary>
        /// Both service fields start as null. The properties below fill them on first use and reuse
        /// them after that.
        /// </summary>
        private IKeyGroupsService keyGroupsService;
        private IElectronicKeysService electronicKeysService;

        /// <summary>
        /// SetDataMode stores the caller's own collection here, not a copy. In Filtered mode,
        /// GetIndex and CloseNode search and remove rows directly in that caller-owned list.
        /// </summary>
        private ObservableCollection<KeyListItemAdapter> baseList;
        /// <summary>
        /// Chooses which list the node operations act on. Normal uses Entities and Filtered uses
        /// baseList; the constructor starts it as Normal.
        /// </summary>
        private KeyListDataMode dataMode;

        /// <summary>
        /// SetDataMode refills this list with the items of the given base list.
        /// </summary>
        private ObservableCollection<KeyListItemAdapter> filteredList;

        /// <summary>
        /// Holds the broken or lost key. GetKeyListForBrokenLostBySystem sets it, and the key
        /// filter in LoadData and OpenNode reads its ID and device type, so it must be set before
        /// either runs.
        /// </summary>
        private ElectronicKey currentElectronicKey;

        public KeyListBrokenLostService() : base(ListEntityType.KeyList)
        {
            this.baseList = new ObservableCollection<KeyListItemAdapter>();
            this.filteredList = new ObservableCollection<KeyListItemAdapter>();
            this.dataMode = KeyListDataMode.Normal;
        }

        /// <summary>
        /// Looks the service up through ServiceLocator on first access and returns the cached
        /// instance after that.
        /// </summary>
        private IKeyGroupsService KeyGroupsService
        {
            get
            {
                if (this.keyGroupsService == null)
                {
                    this.keyGroupsService = ServiceLocator.Current.GetService<IKeyGroupsService>();
                }

                return this.keyGroupsService;
            }
        }

        private IElectronicKeysService ElectronicKeysService
        {
            get
            {
                if (this.electronicKeysService == null)
                {
                    this.electronicKeysService = ServiceLocator.Current.GetService<IElectronicKeysService>();
                }

                return this.electronicKeysService;
            }
        }

        /// <summary>
        /// Switches the list mode. The base list is kept by reference, while filteredList is
        /// cleared and refilled item by item; for example, three base items give three filtered
        /// items. No data is reloaded.
        /// </summary>
        public void SetDataMode(ObservableCollection<KeyListItemAdapter> baseList, KeyListDataMode dataMode)
        {
            this.baseList = baseList;

            filteredList.Clear();

            for (int i = 0; i < baseList.Count; i++)
            {
                filteredList.Add(baseList[i]);
            }

            this.dataMode = dataMode;
        }

        /// <summary>
        /// Clearing DataLoaded makes LoadData rebuild the list on every call, so passing a
        /// different key gives a fresh list. electronicKey must not be null, because its key line
        /// is read here and its ID and device type are read by the filter. The method returns the
        /// service's live Entities collection.
        /// </summary>
        public ObservableCollection<KeyListItemAdapter> GetKeyListForBrokenLostBySystem(int idSystem, ElectronicKey electronicKey)
        {
            LogManager.LogTechnical(LanguageManager[144807]);

            this.currentElectronicKey = electronicKey;

            DataLoaded = false;

            LoadData(idSystem, electronicKey.IDKeyLine);

            return Entities;
        }

        /// <summary>
        /// Inserts the usable keys of a group directly below it. Children are added only when the
        /// group's ElectronicKeyQty is above zero and the mode is Normal; in Filtered mode nothing
        /// is inserted. Any exception is logged and shown to the user, and the list is then rebuilt
        /// as closed groups.
        /// </summary>
        public void OpenNode(KeyListItemKeyGroupAdapter keyGroupAdapter)
        {
            try
            {
                LogManager.LogTechnical(LanguageManager[144896]);

                KeyGroup keyGroup = keyGroupAdapter.UnderlyingKeyGroup;

                // insertedItems moves each following insert one place further down. For example, a
                // group at index 3 with three usable keys gets them at 4, 5 and 6, in the order
                // the keys service returns them.
                int insertionIndex = -1;
                int insertedItems = 0;

                if (keyGroup.ElectronicKeyQty > 0)
                {
                    LogManager.LogTechnical(LanguageManager[144918]);

                    if (dataMode == KeyListDataMode.Normal)
                    {
                        LogManager.LogTechnical(LanguageManager[145138]);

                        // Makes sure the system's keys are loaded before the group's keys are
                        // requested.
                        LoadElectronicKeys(keyGroup.IDSystem);

                        ObservableCollection<ElectronicKey> electronicKeys = this.ElectronicKeysService.GetElectronicKeysByKeyGroup(keyGroup);
                        insertionIndex = GetIndex(keyGroupAdapter);

                        int electronicKeysQty = electronicKeys.Count;

                        for (int i = 0; i < electronicKeysQty; i++)
                        {
                            // This is the same filter LoadData uses to decide whether a group is
                            // listed. If the two differ, a group could appear and then open with
                            // no keys under it.
                            if (electronicKeys[i].ID != currentElectronicKey.ID)
                            {
                                // A dynamic key may only be replaced by another dynamic key. For
                                // any other device type, every key type passes this check.
                                if (currentElectronicKey.DeviceType == KeyDeviceType.DynamicKey)
                                {
                                    if (electronicKeys[i].DeviceType != currentElectronicKey.DeviceType)
                                    {
                                        continue;
                                    }
                                }

                                // Keys that are not in functional mode are skipped entirely. Among
                                // functional keys, only InStock or HandedOut ones are offered.
                                if (electronicKeys[i].ProgrammedMode == CLIQApi.Types.CLIQAPIProgrammingMode.Functional)
                                {
                                    if (electronicKeys[i].Status != KeyStatus.InStock && electronicKeys[i].Status != KeyStatus.HandedOut)
                                    {
                                        continue;
                                    }

                                    InsertEntity(insertionIndex + 1 + insertedItems, new KeyListItemElectronicKeyAdapter(electronicKeys[i]));
                                    insertedItems++;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception err) 
            {
                LogManager.LogException(err);

                MessageDialogManager.ShowError(LanguageManager[144469]);

                RebuildKeyGroups();
            }
        }

        /// <summary>
        /// Removes the run of key rows that follows a group. Rows are counted from just after the
        /// group until the first row that is not an ElectronicKey, or the end of the list. For
        /// example, a group at 2 with keys at 3 and 4 and another group at 5 gives removedItems 2.
        /// </summary>
        public void CloseNode(KeyListItemKeyGroupAdapter keyGroupAdapter)
        {
            try
            {
                LogManager.LogTechnical(LanguageManager[145002]);

                KeyGroup keyGroup = keyGroupAdapter.UnderlyingKeyGroup;

                // Counting scans the same list that GetIndex searched: Entities in Normal mode and
                // the base list in Filtered mode.
                int insertionIndex = GetIndex(keyGroupAdapter);

                int k = insertionIndex + 1;
                int removedItems = 0;

                ObservableCollection<KeyListItemAdapter> countList = dataMode == KeyListDataMode.Normal ? Entities : baseList;

                int electronicKeysQty = countList.Count;

                // Element children are numerable
                while (k < electronicKeysQty)
                {
                    if (countList[k].ID.ItemType != KeyListItemType.ElectronicKey)
                    {
                        break;
                    }

                    removedItems++;
                    k++;
                }

                if (dataMode == KeyListDataMode.Normal)
                {
                    LogManager.LogTechnical(LanguageManager[145098]);
                    // Delete element children
                    RemoveEntitiesAt(insertionIndex + 1, removedItems);
                }

                if (dataMode == KeyListDataMode.Filtered)
                {
                    LogManager.LogTechnical(LanguageManager[145181]);

                    // Each RemoveAt uses the same index because the remaining rows shift down
                    // after every removal; for example, two calls at index 3 remove the rows that
                    // were at 3 and 4.
                    for (int i = 0; i < removedItems; i++)
                    {
                        baseList.RemoveAt(insertionIndex + 1);
                    }
                }
            }
            catch (Exception err) 
            {
                LogManager.LogException(err);

                MessageDialogManager.ShowError(LanguageManager[144469]);

                RebuildKeyGroups();
            }
        }

        /// <summary>
        /// Clears the list and DataLoaded so that the next load rebuilds it from the transceivers.
        /// </summary>
        public void Reset(int idSystem)
        {
            LogManager.LogTechnical(LanguageManager[145278]);

            DataLoaded = false;

            this.ClearEntities();
        }

        /// <summary>
        /// Builds the flat list once per DataLoaded cycle. Groups whose key line differs from
        /// idKeyLine are skipped. For the remaining groups, the key filter only decides whether the
        /// group has at least one usable key.
        /// </summary>
        private void LoadData(int idSystem, int idKeyLine)
        {
            if (DataLoaded)
            {
                return;
            }

            try
            {
                LoadingData = true;

                LogManager.LogTechnical(LanguageManager[145323]);

                ObservableCollection<KeyGroup> keyGroups = this.KeyGroupsService.GetKeyGroupsBySystem(idSystem);

                LogManager.LogTechnical(LanguageManager[145400]);

                int count = keyGroups.Count;
                LogManager.LogTechnical(LanguageManager[145554] + count);

                ClearEntities();

                for (int i = 0; i < count; i++)
                {
                    // Reset for every group, so one group's usable keys never make the next group
                    // appear.
                    bool kgHasCompatibleKeys = false;

                    if(keyGroups[i].IDKeyLine == idKeyLine)
                    {
                        LoadElectronicKeys(keyGroups[i].IDSystem);

                        ObservableCollection<ElectronicKey> electronicKeys = this.ElectronicKeysService.GetElectronicKeysByKeyGroup(keyGroups[i]);

                        int electronicKeysQty = electronicKeys.Count;

                        for (int j = 0; j < electronicKeysQty; j++)
                        {
                            if (electronicKeys[j].ID != currentElectronicKey.ID)
                            {
                                if (currentElectronicKey.DeviceType == KeyDeviceType.DynamicKey)
                                {
                                    if (electronicKeys[j].DeviceType != currentElectronicKey.DeviceType)
                                    {
                                        continue;
                                    }
                                }

                                if (electronicKeys[j].ProgrammedMode == CLIQApi.Types.CLIQAPIProgrammingMode.Functional)
                                {
                                    if (electronicKeys[j].Status != KeyStatus.InStock && electronicKeys[j].Status != KeyStatus.HandedOut)
                                    {
                                        continue;
                                    }

                                    kgHasCompatibleKeys = true;
                                }
                            }
                        }

                        if (kgHasCompatibleKeys) 
                        {
                            // The group is marked Opened and added before OpenNode runs. OpenNode
                            // finds it with GetIndex and inserts its keys right after that
                            // position.
                            KeyListItemKeyGroupAdapter keyListItemKeyGroupAdapter = new KeyListItemKeyGroupAdapter(keyGroups[i]) { NodeState = ListNodeState.Opened };
                            AddEntity(keyListItemKeyGroupAdapter);
                            OpenNode(keyListItemKeyGroupAdapter);
                        }
                    }
                }

                LogManager.LogTechnical(LanguageManager[145693]);

                // Set only after the whole loop succeeds; if an exception escapes, DataLoaded
                // stays false and the next call retries.
                DataLoaded = true;
            }
            finally
            {
                LoadingData = false;
            }
        }

        /// <summary>
        /// The method is guarded by the keys service's own DataLoaded flag, so the system query is
        /// sent only while that service reports nothing loaded.
        /// </summary>
        private void LoadElectronicKeys(int idSystem)
        {
            if (ElectronicKeysService.DataLoaded)
            {
                return;
            }

            try
            {
                LoadingData = true;

                LogManager.LogTechnical(LanguageManager[145855]);

                ObservableCollection<ElectronicKey> electronicKeys = this.ElectronicKeysService.GetElectronicKeysBySystem(idSystem);
            }
            finally
            {
                LoadingData = false;
            }
        }

        /// <summary>
        /// Looks the group up in the list for the current mode. IndexOf returns -1 when the adapter
        /// is not in that list.
        /// </summary>
        private int GetIndex(KeyListItemKeyGroupAdapter keyGroupAdapter)
        {
            if (dataMode == KeyListDataMode.Normal)
            {
                return Entities.IndexOf(keyGroupAdapter);
            }
            else
            {
                return baseList.IndexOf(keyGroupAdapter);
            }
        }

        /// <summary>
        /// Fallback after a failed open or close. In Normal mode it reads the system and key line
        /// from the first row, which the cast expects to be a group row. It then lists every group
        /// on that key line again, closed and without the usable-key filter. In Filtered mode it
        /// changes nothing.
        /// </summary>
        private void RebuildKeyGroups()
        {
            try
            {
                LoadingData = true;

                LogManager.LogTechnical(LanguageManager[145948]);

                if (dataMode == KeyListDataMode.Normal)
                {
                    LogManager.LogTechnical(LanguageManager[146025]);

                    // An empty list has no group to read the system from, so nothing is rebuilt;
                    // the finally block still resets LoadingData.
                    if (Entities.Count == 0)
                    {
                        return;
                    }

                    int idSystem = ((KeyListItemKeyGroupAdapter)Entities[0]).UnderlyingKeyGroup.IDSystem;
                    int idKeyLine = ((KeyListItemKeyGroupAdapter)Entities[0]).UnderlyingKeyGroup.IDKeyLine;

                    LogManager.LogTechnical(LanguageManager[146110]);

                    ClearEntities();

                    ObservableCollection<KeyGroup> keyGroups = this.KeyGroupsService.GetKeyGroupsBySystem(idSystem);

                    LogManager.LogTechnical(LanguageManager[145400]);

                    int count = keyGroups.Count;
                    LogManager.LogTechnical(LanguageManager[145554] + count);

                    ClearEntities();

                    for (int i = 0; i < count; i++)
                    {
                        if (keyGroups[i].IDKeyLine == idKeyLine)
                        {
                            KeyListItemKeyGroupAdapter keyListItemKeyGroupAdapter = new KeyListItemKeyGroupAdapter(keyGroups[i]);
                            AddEntity(keyListItemKeyGroupAdapter);
                        }
                    }

                    LogManager.LogTechnical(LanguageManager[146231]);
                }
            }
            finally
            {
                LoadingData = false;
            }
        }
    }
}
