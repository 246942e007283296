/*
 * Builds the key rows that the lockchart grid shows and sets the lockchart's starting filter
 * choices. FillDataGridAsync walks a flat list of key lines, key groups, mechanical keys and
 * electronic keys. For each child it first passes the parent key line or key group id to
 * GetParentOjectAndAddToCollectionByObjectId. It then decides, from the current expander type, the
 * expanded item id and the log-click flag, whether the item joins the result. The result then
 * either replaces the primary or secondary pivot list or is handed to the key list service as
 * normal data before a filter refresh. InitializeLockchartDataDefault fills the three option
 * lists, runs one fill pass for keys and one for cylinders using stored user settings, then resets
 * the selections.
 */
using ElvoTor.ViewModels.Bases;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using ElvoTor.Types;
using ElvoTor.Types.System;
using ElvoTor.Global;
using System.Windows;
using ElvoTor.Types.Users;
using ElvoTor.DI;
using ElvoTor.Services.System;
using Telerik.Windows.Controls;
using ElvoTor.Services.Database;
using Telerik.Windows.Controls.GridView;
using CLIQLocalManager.Types.System;
using ElvoTor.Types.Lockchart;
using ElvoTor.Types.Keys;
using ElvoTor.DataModel.Lists.KeyList;
using ElvoTor.Types.Database.Creation;
using ElvoTor.Types.Messages;
using ElvoTor.Types.Lists;
using ElvoTor.DataModel.Lists.CylinderList;
using ElvoTor.Types.Cylinders;
using ElvoTor.DataModel.Lists.LogList;
using ElvoTor.Services.Lockchart;
using ElvoTor.Types.Models;
using CLIQLocalManager.DataModel;
using ElvoTor.Types.Configurations;
using Microsoft.SqlServer.Management.Smo.Agent;
using ElvoTor.ViewModels.Fragments.Logs;
using ElvoTor.Services.Lockchart.Layouts;
using ElvoTor.DataModel.Lists.AhzList;
using ElvoTor.Services.Lists.AhzList;
using ElvoTor.DataModel.Lists;
using ElvoTor.Types.Export;
using ElvoTor.Services.Import;
using ElvoTor.Support;
using ElvoTor.Services.Keys;
using ElvoTor.Services.Cylinders;
using ElvoTor.Types.Models.Boards;
using ElvoTor.Types.Locations;
using ElvoTor.Services.Locations;

namespace ElvoTor.ViewModels.Fragments.Lockchart
{
    public partial class ViewModelFragmentLockchart : ViewModelSearchableLockchart<KeyListItemAdapter, CylinderListItemAdapter>
    {
        /// <summary>
        /// Rebuilds the visible key rows from KeyListItems. It reads the instance flags
        /// _skipFillDataGrid, _isInitializing, _searchLockchart, _currentExpanderLockchart,
        /// _expandedItemID and _logsOpenedFromUserClick, and it clears the skip and search flags
        /// itself.
        /// </summary>
        private async void FillDataGridAsync(ObservableCollection<KeyListItemAdapter> KeyListItems)
        {
            // One-shot skip: the flag is reset here, so only the next call is ignored and the call
            // after it runs normally.
            if (_skipFillDataGrid)
            {
                _skipFillDataGrid = false;
                return;
            }

            // Collects the rows to show, in input order, with parent rows requested just ahead of
            // their children.
            ObservableCollection<KeyListItemAdapter> records = new ObservableCollection<KeyListItemAdapter>();
            
            // Item types are tested in turn, so an item of any other type is not copied into
            // records.
            for(int x=0; x < KeyListItems.Count; x++)
            {
                if(KeyListItems[x].ID.ItemType == KeyListItemType.KeyLine)
                {
                    // Outside initialization a key line's node state is reset to None, so an
                    // expand or collapse state from an earlier fill is not kept.
                    if (!_isInitializing)
                    {
                        KeyListItems[x].NodeState = ListNodeState.None;
                    }

                    records.Add(KeyListItems[x]);
                }

                if (KeyListItems[x].ID.ItemType == KeyListItemType.MechanicalKey)
                {
                    KeyListItemMechanicalKeyAdapter MehcanicalKeyAdapter = (KeyListItemMechanicalKeyAdapter)KeyListItems[x];

                    // The parent key line is requested before the key is added, so the parent can
                    // stand above the child in records.
                    GetParentOjectAndAddToCollectionByObjectId(KeyListItemType.KeyLine, MehcanicalKeyAdapter.UnderlyingMechanicalKey.IDKeyLine, records);

                    // With no active expander (DontCare), every mechanical key is shown.
                    if (_currentExpanderLockchart == KeyListItemType.DontCare)
                    {
                        records.Add(KeyListItems[x]);
                        continue;
                    }
                    else
                    {
                        // A mechanical key under the expanded key line is kept only when the logs
                        // were not opened by a user click. Keys under any other line are always
                        // kept.
                        if(MehcanicalKeyAdapter.UnderlyingMechanicalKey.IDKeyLine == _expandedItemID && _currentExpanderLockchart == KeyListItemType.KeyLine)
                        {
                            if (!_logsOpenedFromUserClick)
                            {
                                records.Add(KeyListItems[x]);
                            }
                            continue;
                        }
                        
                        records.Add(KeyListItems[x]);
                    }
                }

                if (KeyListItems[x].ID.ItemType == KeyListItemType.KeyGroup)
                {
                    // Key groups take the same parent step as keys, and their node state is reset
                    // like key lines outside initialization.
                    KeyListItemKeyGroupAdapter KeyGroupAdapter = (KeyListItemKeyGroupAdapter)KeyListItems[x];

                    GetParentOjectAndAddToCollectionByObjectId(KeyListItemType.KeyLine, KeyGroupAdapter.UnderlyingKeyGroup.IDKeyLine, records);

                    if (!_isInitializing)
                    {
                        KeyListItems[x].NodeState = ListNodeState.None;
                    }

                    if (_currentExpanderLockchart == KeyListItemType.DontCare)
                    {
                        records.Add(KeyListItems[x]);
                        continue;
                    }
                    else
                    {
                        // Only the expanded group itself is held back. It is added when the logs
                        // were opened by a user click and the expander is a key line or key group.
                        // Both tests cannot pass at once, so the group is added at most once here.
                        if (_expandedItemID == KeyListItems[x].ID.ID)
                        {
                            if (_currentExpanderLockchart == KeyListItemType.KeyLine && _logsOpenedFromUserClick)
                            {
                                records.Add(KeyListItems[x]);
                            }
                            if (_currentExpanderLockchart == KeyListItemType.KeyGroup && _logsOpenedFromUserClick)
                            {
                                records.Add(KeyListItems[x]);
                            }
                        }
                        else
                        {
                            // Groups other than the expanded item are always kept.
                            records.Add(KeyListItems[x]);
                        }
                                               
                    }
                }

                if (KeyListItems[x].ID.ItemType == KeyListItemType.ElectronicKey)
                {
                    KeyListItemElectronicKeyAdapter ElectronicKeyAdapter = (KeyListItemElectronicKeyAdapter)KeyListItems[x];

                    GetParentOjectAndAddToCollectionByObjectId(KeyListItemType.KeyLine, ElectronicKeyAdapter.UnderlyingElectronicKey.IDKeyLine, records);

                    // With no expander, an electronic key requests both its key line and its key
                    // group as parents before being added.
                    if(_currentExpanderLockchart == KeyListItemType.DontCare)
                    {
                        GetParentOjectAndAddToCollectionByObjectId(KeyListItemType.KeyGroup, ElectronicKeyAdapter.UnderlyingElectronicKey.IDKeyGroup, records);
                        records.Add(KeyListItems[x]);
                    }
                    else
                    {
                        // Under an expanded key line, electronic keys of that line appear only
                        // after a user click opened the logs; otherwise they are dropped.
                        if(_currentExpanderLockchart == KeyListItemType.KeyLine && _expandedItemID == ElectronicKeyAdapter.UnderlyingElectronicKey.IDKeyLine)
                        {
                            if (_logsOpenedFromUserClick)
                            {
                                GetParentOjectAndAddToCollectionByObjectId(KeyListItemType.KeyGroup, ElectronicKeyAdapter.UnderlyingElectronicKey.IDKeyGroup, records);
                                records.Add(KeyListItems[x]);
                            }
                        }
                        else if(_currentExpanderLockchart == KeyListItemType.KeyGroup && _expandedItemID == ElectronicKeyAdapter.UnderlyingElectronicKey.IDKeyGroup)
                        {
                            // Under the expanded key group, both branches add the group and the
                            // key, so the log-click flag does not change the result here.
                            if (_logsOpenedFromUserClick)
                            {
                                GetParentOjectAndAddToCollectionByObjectId(KeyListItemType.KeyGroup, ElectronicKeyAdapter.UnderlyingElectronicKey.IDKeyGroup, records);

                                records.Add(KeyListItems[x]);
                            }
                            else
                            {
                                GetParentOjectAndAddToCollectionByObjectId(KeyListItemType.KeyGroup, ElectronicKeyAdapter.UnderlyingElectronicKey.IDKeyGroup, records);
                                records.Add(KeyListItems[x]);
                            }
                                                        
                        }
                        else
                        {
                            // Electronic keys outside the expanded line or group are always shown
                            // with their group.
                            GetParentOjectAndAddToCollectionByObjectId(KeyListItemType.KeyGroup, ElectronicKeyAdapter.UnderlyingElectronicKey.IDKeyGroup, records);
                            records.Add(KeyListItems[x]);
                        }
                    }
                }
            }
            

            // Only a plain refresh pushes records into a pivot list; a search pass or an
            // initialization pass skips this block.
            if(!_searchLockchart && !_isInitializing)
            {
                // The Flipped flag picks the target: unflipped fills the primary list and vertical
                // columns, flipped fills the secondary list and horizontal columns.
                if (!pivotGridViewModel.Flipped)
                {
                    // The list is cleared and refilled in place rather than replaced, and then a
                    // change notice is raised for it.
                    primaryLockchartList.Clear();

                    for (int x = 0; x < records.Count; x++)
                    {
                        primaryLockchartList.Add(records[x]);
                    }

                    
                    Changed(() => PrimaryLockchartList);                    
                    
                    // The focused item is capped at the display limit. For example, with a limit
                    // of 100, a list of 250 rows focuses index 100, while 40 rows focus the last
                    // row at index 39. An empty list leaves the focused item unchanged.
                    if (primaryLockchartList.Count > 0)
                    {
                        if(primaryLockchartList.Count > _MaximumDisplayLimit)
                        {
                            primaryPivotFocusedItem = primaryLockchartList[_MaximumDisplayLimit];
                        }
                        else
                        {
                            primaryPivotFocusedItem = primaryLockchartList[primaryLockchartList.Count - 1];
                        }
                        
                    }

                    Changed(() => PrimaryLockchartPivotFocusedItem);
                    // The search-affected fields are stored on the columns before the pivot setup
                    // reads them; true marks the vertical side.
                    VerticalColumns.FieldsAfected = GetSearchFieldsAffected();
                    Changed(() => VerticalColumns);
                    
                    pivotGridViewModel.SetupFieldsAffected(VerticalColumns, true);
                   
                }
                else
                {
                    // Mirrors the primary branch for the flipped layout, using the horizontal
                    // columns and false.
                    secondaryLockchartList.Clear();
                    for (int x = 0; x < records.Count; x++)
                    {
                        secondaryLockchartList.Add(records[x]);
                    }

                    Changed(() => SecondaryLockchartList);
                    
                    if (secondaryLockchartList.Count > 0)
                    {
                        if (secondaryLockchartList.Count > _MaximumDisplayLimit)
                        {
                            secondaryPivotFocusedItem = secondaryLockchartList[_MaximumDisplayLimit];
                        }
                        else
                        {
                            secondaryPivotFocusedItem = secondaryLockchartList[secondaryLockchartList.Count - 1];
                        }
                    }
                    Changed(() => SecondaryLockchartPivotFocusedItem);

                    HorizontalColumns.FieldsAfected = GetSearchFieldsAffected();
                    Changed(() => HorizontalColumns);

                    pivotGridViewModel.SetupFieldsAffected(HorizontalColumns, false);
                    
                }

                // The service receives the same records marked as Filtered, matching what the
                // pivot now shows.
                KeyListLockchartService.SetDataMode(records, KeyListDataMode.Filtered);                
            }
            
            // The search flag is copied and then cleared, so only one fill pass sees the search
            // request.
            bool Filter = false;
            if (_searchLockchart)
            {
                Filter = true;
                _searchLockchart = false;
            }

            // During initialization the records become the Normal data set, and the refresh
            // applies a filter only if a search was pending. A search pass outside initialization
            // ends after clearing the flag, leaving the lists unchanged.
            if (_isInitializing)
            {

                KeyListLockchartService.SetDataMode(records, KeyListDataMode.Normal);
                RefreshLockchartApplyFilter(Filter);
            }

        }
        
        /// <summary>
        /// Declared with new, so it hides the base class member of the same name; calls made
        /// through the base type do not reach this version.
        /// </summary>
        new public async void InitializeLockchartDataDefault()
        {
            // Each option list is replaced by a new collection and announced, so bindings pick up
            // the new instances.
            LogList = new ObservableCollection<SelectionKeyCylinderType>();
            LogList.Add(SelectionKeyCylinderType.All);
            LogList.Add(SelectionKeyCylinderType.Key);
            LogList.Add(SelectionKeyCylinderType.Cylinder);

            DataStateList = new ObservableCollection<SelectionKeyCylinderStates>();
            DataStateList.Add(SelectionKeyCylinderStates.AllElements);
            DataStateList.Add(SelectionKeyCylinderStates.ActiveElements);
            
            StructureList = new ObservableCollection<SelectionStructure>();
            StructureList.Add(SelectionStructure.CLIQStructure);
            StructureList.Add(SelectionStructure.PhysicalElements);
            StructureList.Add(SelectionStructure.ElectronicElements);

            Changed(() => LogList);
            Changed(() => DataStateList);
            Changed(() => StructureList);

            // Key-side selections are set before the first fill, so that fill runs with key
            // filters.
            SelectedFilterTarget = SelectionKeyCylinderType.Key;

            

            // The stored states value is read per target: 1 or 3 shows only active keys, and 2 or
            // 3 (see below) shows only active cylinders, so 3 limits both.
            if (UserConfigurationService.UserConfiguration.Lists.LockchartShowStates == 1
                || UserConfigurationService.UserConfiguration.Lists.LockchartShowStates == 3)
            {
                SelectedFilterStates = SelectionKeyCylinderStates.ActiveElements;
            }
            else
            {
                SelectedFilterStates = SelectionKeyCylinderStates.AllElements;
            }

            // Structure value mapping for keys: 1, 2 or 7 gives physical elements, 3, 5 or 8 gives
            // electronic elements, and any other value gives the full structure.
            if (UserConfigurationService.UserConfiguration.Lists.LockchartShowStructure == 1
                || UserConfigurationService.UserConfiguration.Lists.LockchartShowStructure == 2
                || UserConfigurationService.UserConfiguration.Lists.LockchartShowStructure == 7)
            {
                SelectedFilterStructure = SelectionStructure.PhysicalElements;

            }
            else if (UserConfigurationService.UserConfiguration.Lists.LockchartShowStructure == 3
                  || UserConfigurationService.UserConfiguration.Lists.LockchartShowStructure == 5
                  || UserConfigurationService.UserConfiguration.Lists.LockchartShowStructure == 8)
            {
                SelectedFilterStructure = SelectionStructure.ElectronicElements;
            }
            else
            {
                SelectedFilterStructure = SelectionStructure.CLIQStructure;
            }
            
            // Awaited, so the cylinder selections below are not applied until the key fill has
            // finished.
            await InitialFillDataAsync(true);


            // Switches to the cylinder target for the second fill pass.
            SelectedFilterTarget = SelectionKeyCylinderType.Cylinder;
            
            if (UserConfigurationService.UserConfiguration.Lists.LockchartShowStates == 2
                || UserConfigurationService.UserConfiguration.Lists.LockchartShowStates == 3)
            {
                SelectedFilterStates = SelectionKeyCylinderStates.ActiveElements;

            }
            else
            {
                SelectedFilterStates = SelectionKeyCylinderStates.AllElements;
            }

            // Cylinder mapping differs from the key mapping. For example, a stored 2 gives
            // physical keys but electronic cylinders, a stored 5 gives the reverse, 7 gives
            // physical for both and 8 gives electronic for both.
            if (UserConfigurationService.UserConfiguration.Lists.LockchartShowStructure == 4
                || UserConfigurationService.UserConfiguration.Lists.LockchartShowStructure == 5
                || UserConfigurationService.UserConfiguration.Lists.LockchartShowStructure == 7)
            {
                SelectedFilterStructure = SelectionStructure.PhysicalElements;

            }
            else if (UserConfigurationService.UserConfiguration.Lists.LockchartShowStructure == 2
                  || UserConfigurationService.UserConfiguration.Lists.LockchartShowStructure == 6
                  || UserConfigurationService.UserConfiguration.Lists.LockchartShowStructure == 8)
            {
                SelectedFilterStructure = SelectionStructure.ElectronicElements;
            }
            else
            {
                SelectedFilterStructure = SelectionStructure.CLIQStructure;
            }
            
            // The second pass runs with the cylinder selections now in place.
            await InitialFillDataAsync(true);

            // After both passes the selections return to all elements in the full structure,
            // whatever the stored settings were.
            SelectedFilterTarget = SelectionKeyCylinderType.All;
            SelectedFilterStates = SelectionKeyCylinderStates.AllElements;
            SelectedFilterStructure = SelectionStructure.CLIQStructure;

        }

    }
}
