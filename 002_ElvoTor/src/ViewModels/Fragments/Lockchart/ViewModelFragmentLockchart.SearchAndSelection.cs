/*
 * Builds and maintains the lockchart fragment's list data. On search it assembles an ordered key
 * list from the current system's key lines, key groups, mechanical keys and electronic keys,
 * filters it by the user's state and structure settings, and hands it to the search as source
 * data. When the cylinder selection changes it rebuilds a filtered cylinder list, puts each
 * grouped cylinder's parent group ahead of it with an opened or closed node state, and pushes the
 * result into whichever axis currently shows cylinders. Other helpers refresh the pending-job
 * counters, report pending electronic key jobs, end the edit-mode blink after one timer tick, and
 * load layout, columns and zoom from the user configuration, saving zoom back. Shared state such
 * as DataListSelectedItems, the Prevent... flags and Horizontal.Flipped ties these steps together.
 */
using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.DataModel.Lists.CylinderList;
using ElvoTor.DataModel.Lists.KeyList;
using ElvoTor.Parameters.Lockchart;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.Cylinders;
using ElvoTor.Types.Jobs;
using ElvoTor.Types.Keys;
using ElvoTor.Types.Lists;
using ElvoTor.Types.Lockchart;
using ElvoTor.UIModel.Columns;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.Search;
using ElvoTor.ViewModels.Bases;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Timers;


namespace ElvoTor.ViewModels.Fragments.Lockchart
{
    public partial class ViewModelFragmentLockchart : ViewModelSearchableLockchart<KeyListItemAdapter, CylinderListItemAdapter>
    {
        #region Search methods

        /// <summary>
        /// Rebuilds the key source list from scratch on each search. Items are added depth first:
        /// each key line, then its mechanical keys in physical mode, then each of its key groups
        /// followed by that group's electronic keys. The event's SourceData is set to this list
        /// only when the search is not empty and not just after clearing; otherwise it is set to
        /// null.
        /// </summary>
        public override void OnBeforeSearch(BeforeSearchEventArgs<KeyListItemAdapter> e)
        {
            if (ParameterManager.ExistsParameter<ScannedKeyAlreadyShowMessageFilterParameter>())
            {
                var parameter = ParameterManager.GetParameter<ScannedKeyAlreadyShowMessageFilterParameter>();
            }


            var data = new ObservableCollection<KeyListItemAdapter>();

            // These defaults (all elements, full CLIQ structure) stay in force unless the numeric
            // user options below match one of the listed values.
            var selectionKeyMode = SelectionKeyCylinderStates.AllElements;
            var selectionStructure = SelectionStructure.CLIQStructure;
            var optSelectionKeyMode = ServiceLocator.Current.GetService<ElvoTor.Services.Interfaces.IUserConfigurationService>().UserConfiguration.Lists.LockchartShowStates;
            var optSelectionStructure = ServiceLocator.Current.GetService<ElvoTor.Services.Interfaces.IUserConfigurationService>().UserConfiguration.Lists.LockchartShowStructure;

            // Options 1 and 3 restrict the list to active elements. Any other value, including 0,
            // keeps all elements.
            if (optSelectionKeyMode == 1 || optSelectionKeyMode == 3)
            {
                selectionKeyMode = SelectionKeyCylinderStates.ActiveElements;
            }
            // Structure options 1, 2 and 7 select physical elements, and 3, 5 and 8 select
            // electronic elements; any other value keeps CLIQ. The two sets do not overlap, so at
            // most one of the two assignments applies. For example, option 5 gives
            // ElectronicElements, so no key line, key group or mechanical key rows are added, only
            // electronic keys.
            if (optSelectionStructure == 1 || optSelectionStructure == 2 || optSelectionStructure == 7)
            {
                selectionStructure = SelectionStructure.PhysicalElements;
            }
            if (optSelectionStructure == 3 || optSelectionStructure == 5 || optSelectionStructure == 8)
            {
                selectionStructure = SelectionStructure.ElectronicElements;
            }

            // The key lines of the current system drive the outer loop, so ProgramContext must
            // already hold a current system when a search runs.
            var kllist = this.KeyLinesService.GetKeyLinesBySystem(ProgramContext.Current.System.CurrentSystem.ID);
            using (System.Collections.Generic.IEnumerator<ElvoTor.DataModel.KeyLine> enumerator = kllist.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    var keyline = enumerator.Current;

                    // Add keyline
                    if (selectionStructure == SelectionStructure.CLIQStructure)
                    {
                        // Key line rows are added only in CLIQ mode, so in the other modes no key
                        // line rows appear.
                        data.Add(new KeyListItemKeyLineAdapter(keyline));
                    }


                    // Add mechanical keys
                    if (selectionStructure == SelectionStructure.PhysicalElements)
                    {
                        // The quantity check skips the service query for key lines that have no
                        // mechanical keys.
                        if (keyline.MechanicalKeyQty > 0)
                        {
                            var mklist = this.MechanicalKeysService.GetMechanicalKeysByKeyLine(keyline);
                            using (System.Collections.Generic.IEnumerator<ElvoTor.DataModel.MechanicalKey> enumerator2 = mklist.GetEnumerator())
                            {
                                while (enumerator2.MoveNext())
                                {
                                    var mk = enumerator2.Current;
                                    // In active mode only keys with status InStock or HandedOut
                                    // are added, and keys with any other status are dropped. In
                                    // all-elements mode every key is added.
                                    if (selectionKeyMode == SelectionKeyCylinderStates.ActiveElements)
                                    {
                                        if (mk.Status == KeyStatus.InStock || mk.Status == KeyStatus.HandedOut)
                                        {
                                            data.Add(new KeyListItemMechanicalKeyAdapter(mk));
                                        }
                                    }
                                    else
                                    {
                                        data.Add(new KeyListItemMechanicalKeyAdapter(mk));
                                    }
                                    
                                }
                            }
                        }
                    }


                    // Add key groups
                    if (keyline.KeyGroupQty > 0)
                    {
                        // Key groups are walked in every structure mode, because electronic keys
                        // are only reached through their group even when the group row itself is
                        // not added.
                        var kglist = this.KeyGroupsService.GetKeyGroupsByKeyLine(keyline);
                        using (System.Collections.Generic.IEnumerator<ElvoTor.DataModel.KeyGroup> enumerator2 = kglist.GetEnumerator())
                        {
                            while (enumerator2.MoveNext())
                            {
                                var keygroup = enumerator2.Current;

                                // Group rows appear only in CLIQ mode, placed after their key line
                                // and before their own electronic keys.
                                if (selectionStructure == SelectionStructure.CLIQStructure)
                                {
                                    data.Add(new KeyListItemKeyGroupAdapter(keygroup));
                                }


                                // Add electronic keys
                                if (keygroup.ElectronicKeyQty > 0)
                                {
                                    var ekList = this.ElectronicKeysService.GetElectronicKeysByKeyGroup(keygroup);
                                    using (System.Collections.Generic.IEnumerator<ElvoTor.DataModel.ElectronicKey> enumerator3 = ekList.GetEnumerator())
                                    {
                                        while (enumerator3.MoveNext())
                                        {
                                            var ek = enumerator3.Current;
                                            // The same active-state filter as for mechanical keys:
                                            // only InStock and HandedOut pass in active mode.
                                            if (selectionKeyMode == SelectionKeyCylinderStates.ActiveElements)
                                            {
                                                if (ek.Status == KeyStatus.InStock || ek.Status == KeyStatus.HandedOut)
                                                {
                                                    data.Add(new KeyListItemElectronicKeyAdapter(ek));
                                                }
                                            }
                                            else
                                            {
                                                data.Add(new KeyListItemElectronicKeyAdapter(ek));
                                            }
                                            
                                        }
                                    }
                                }


                            }
                        }
                    }



                }
            }


            

            // The built list is kept in DataListSelectedItems, where AfterSelectionItemOpenClose
            // later looks up parent rows by type and ID.
            this.DataListSelectedItems = data;
            this.IsSearchDataEmpty = e.IsEmpty;

            // The two conditions are exact complements, so SourceData always ends up either the
            // new list or null, never left as it came in.
            if (!this.IsAfterClearing && !this.IsSearchDataEmpty)
            {                
                e.SourceData = this.DataListSelectedItems;
            }

            if (this.IsAfterClearing || this.IsSearchDataEmpty)
            {                
                e.SourceData = null;
            }
        }

        #endregion


        #region Selection methods

        /// <summary>
        /// Makes sure a parent row with the given type and ID is in list with a suitable node
        /// state. If list lacks it, the row is taken from DataListSelectedItems and appended;
        /// otherwise the row already in list is switched between opened and closed. It is closed
        /// only when it is the current selection item, marked to close, with a matching close ID;
        /// in every other case it is opened.
        /// </summary>
        private void AfterSelectionItemOpenClose(KeyListItemType type, int id, ObservableCollection<KeyListItemAdapter> list)
        {
            bool isToAdd = true;

            // A linear scan decides whether the parent row is already present, which keeps
            // repeated calls for the same parent from adding it twice.
            for (int l = 0; l < list.Count; l++)
            {
                if (list[l].ID.ItemType == type && list[l].ID.ID == id)
                {
                    isToAdd = false;
                    break;
                }
            }
            if (isToAdd)
            {
                for (int d = 0; d < this.DataListSelectedItems.Count; d++)
                {
                    if (this.DataListSelectedItems[d].ID.ItemType == type)
                    {
                        if (this.DataListSelectedItems[d].ID.ID == id)
                        {
                            // With no current selection item the row is opened and appended
                            // without returning, so the loop keeps scanning the rest of
                            // DataListSelectedItems.
                            if (this.CurrentSelectionItem == KeyListItemType.None)
                            {
                                this.DataListSelectedItems[d].NodeState = ListNodeState.Opened;
                                list.Add(this.DataListSelectedItems[d]);
                            }
                            else
                            {
                                // For example, with the current item type KeyGroup, IsToClose true
                                // and close ID 7, a KeyGroup with ID 7 is added closed, while a
                                // KeyLine with ID 7 or a KeyGroup with ID 8 is added opened.
                                if (this.CurrentSelectionItemCloseId == id)
                                {
                                    if (this.CurrentSelectionItem != type || !this.CurrentSelectionItemIsToClose)
                                    {
                                        this.DataListSelectedItems[d].NodeState = ListNodeState.Opened;
                                    }
                                    else
                                    {
                                        this.DataListSelectedItems[d].NodeState = ListNodeState.Closed;
                                    }
                                }
                                else
                                {
                                    this.DataListSelectedItems[d].NodeState = ListNodeState.Opened;
                                }
                                
                                list.Add(this.DataListSelectedItems[d]);
                                return;
                            }
                            
                        }
                    }
                }
            }
            else
            {
                for (int d = 0; d < this.DataListSelectedItems.Count; d++)
                {
                    if (list[d].ID.ItemType == type)
                    {
                        if (list[d].ID.ID == id)
                        {
                            // All three conditions must match for the existing row to be closed;
                            // otherwise it is opened.
                            if (this.CurrentSelectionItem == type &&
                                this.CurrentSelectionItemIsToClose &&
                                this.CurrentSelectionItemCloseId == id)
                            {
                                // Already closed
                                if (list[d].NodeState == ListNodeState.Closed)
                                {
                                    break;
                                }

                                list[d].NodeState = ListNodeState.Closed;
                                return;
                            }
                            else
                            {
                                // Already opened
                                if (list[d].NodeState == ListNodeState.Opened)
                                {
                                    break;
                                }

                                list[d].NodeState = ListNodeState.Opened;
                                return;
                            }

                        }
                    }
                }
            }
        }


        /// <summary>
        /// Handles a change of the cylinder selection. The first notification is swallowed.
        /// Otherwise it builds a filtered list from values: groups are kept, each grouped cylinder
        /// is preceded by its parent group, plain cylinders are kept, and any other item type is
        /// dropped. Unless suppressed or in hierarchy mode, it copies the result into the cylinder
        /// axis and switches the cylinder service to filtered mode, then consumes the suppress flag
        /// and redraws the hierarchy when that view is active.
        /// </summary>
        private void OnSelectionCylinderChanged(ObservableCollection<ElvoTor.DataModel.Lists.CylinderList.CylinderListItemAdapter> values)
        {

            // The flag is cleared here, so only the very first notification after it is set is
            // ignored.
            if (this.PreventOnSelectionChangedFirstTime)
            {

                this.PreventOnSelectionChangedFirstTime = false;
                return;
            }

            ObservableCollection<ElvoTor.DataModel.Lists.CylinderList.CylinderListItemAdapter> data = new ObservableCollection<ElvoTor.DataModel.Lists.CylinderList.CylinderListItemAdapter>();

            for (int c = 0; c < values.Count; c++)
            {
                if (values[c].ID.ItemType == ElvoTor.DataModel.Lists.CylinderList.CylinderListItemType.CylinderGroup)
                {
                    // Outside hierarchy mode group rows show no expand or collapse state.
                    if (!this.IsShowingHierarchicalInformation)
                    {
                        values[c].NodeState = ListNodeState.None;
                    }
                    
                    data.Add(values[c]);
                }

                if (values[c].ID.ItemType == ElvoTor.DataModel.Lists.CylinderList.CylinderListItemType.CylinderGrouped)
                {
                    var cylinderGroupedAdapter = (ElvoTor.DataModel.Lists.CylinderList.CylinderListItemCylinderGroupedAdapter)values[c];
                    // The parent group is placed right before its grouped cylinder so that it
                    // appears above it. The helper checks data first, so the group is added only
                    // once even when several of its cylinders are selected.
                    this.AfterSelectionCylinderItemOpenClose(ElvoTor.DataModel.Lists.CylinderList.CylinderListItemType.CylinderGroup, cylinderGroupedAdapter.UnderlyingCylinder.IDCylinderGroup, data);

                    data.Add(values[c]);
                }

                if (values[c].ID.ItemType == ElvoTor.DataModel.Lists.CylinderList.CylinderListItemType.Cylinder)
                {
                    data.Add(values[c]);
                }

            }


            if (!this.PreventOnSelectionChangedSearch && !this.IsShowingHierarchicalInformation)
            { 
                // When Horizontal.Flipped is set, the filtered cylinders go to the vertical list;
                // otherwise they go to the horizontal list. Each branch raises notifications for
                // the list, the axis and its columns.
                if (this.Horizontal.Flipped)
                {
                    this.VerticalListSelectedItems.Clear();
                    for (int c = 0; c < data.Count; c++)
                    {
                        this.VerticalListSelectedItems.Add(data[c]);
                    }


                    this.Changed(() => this.VerticalList);

                    // Selection moves to the item at VerticalIndexItemAtOpening, clamped to the
                    // last item. For example, with 3 items and an index of 5, item 2 is selected.
                    // An empty list leaves the selection as it was.
                    if (this.VerticalListSelectedItems.Count > 0)
                    {
                        if (this.VerticalListSelectedItems.Count > this.VerticalIndexItemAtOpening)
                        {
                            this.VerticalSelectedItem = this.VerticalListSelectedItems[this.VerticalIndexItemAtOpening];
                        }
                        else
                        {
                            this.VerticalSelectedItem = this.VerticalListSelectedItems[this.VerticalListSelectedItems.Count - 1];
                        }
                    }


                    this.Changed(() => this.Vertical);
                    // The affected search fields are recomputed and pushed into the columns before
                    // Horizontal.SetupFieldsAffected reads them, with true passed in the flipped
                    // branch.
                    this.VerticalColumns.FieldsAfected = this.GetSearchFieldsAffected();
                    this.Changed(() => this.VerticalColumns);

                    this.Horizontal.SetupFieldsAffected(this.VerticalColumns, true);
                }
                else
                {
                    this.HorizontalListSelectedItems.Clear();
                    for (int c = 0; c < data.Count; c++)
                    {
                        this.HorizontalListSelectedItems.Add(data[c]);
                    }

                    this.Changed(() => this.HorizontalList);

                    // Uses the same clamp as the vertical branch: the stored opening index if it
                    // is in range, otherwise the last item.
                    if (this.HorizontalListSelectedItems.Count > 0)
                    {
                        if (this.HorizontalListSelectedItems.Count > this.VerticalIndexItemAtOpening)
                        {
                            this.HorizontalSelectedItem = this.HorizontalListSelectedItems[this.VerticalIndexItemAtOpening];
                        }
                        else
                        {
                            this.HorizontalSelectedItem = this.HorizontalListSelectedItems[this.HorizontalListSelectedItems.Count - 1];
                        }
                    }


                    this.Changed(() => this.Horizontal);
                    this.HorizontalColumns.FieldsAfected = this.GetSearchFieldsAffected();
                    this.Changed(() => this.HorizontalColumns);

                    this.Horizontal.SetupFieldsAffected(this.HorizontalColumns, false);
                }

                // The cylinder service receives the same filtered list that was shown, in Filtered
                // mode.
                this.CylinderListLockchartService.SetDataMode(data, CylinderListDataMode.Filtered);
            }
           

            bool hasToUpdateCurrentCylinderSelected = false;
            // PreventOnSelectionChangedSearch skips the list rebuild for one call. It is consumed
            // here and passed on as the request to update the current cylinder in the hierarchy
            // view.
            if (this.PreventOnSelectionChangedSearch)
            {
                this.PreventOnSelectionChangedSearch = false;
                hasToUpdateCurrentCylinderSelected = true;
            }


            if (this.IsShowingHierarchicalInformation)
            {
                this.ShowingLockchartHierarchy(hasToUpdateCurrentCylinderSelected);
            }
            

        }


        /// <summary>
        /// Cylinder counterpart of AfterSelectionItemOpenClose, working on
        /// DataListSelectedCylinderItems. Here a group is closed only when
        /// ChangeSynchronizationOnlySelectedKey equals its ID and
        /// ChangeSynchronizationOnlySelectedState is true; otherwise it is opened. When the group
        /// is missing, it is appended at the first match and the method returns.
        /// </summary>
        private void AfterSelectionCylinderItemOpenClose(ElvoTor.DataModel.Lists.CylinderList.CylinderListItemType type, int id, ObservableCollection<ElvoTor.DataModel.Lists.CylinderList.CylinderListItemAdapter> list)
        {
            bool isToAdd = true;

            for (int l = 0; l < list.Count; l++)
            {
                if (list[l].ID.ItemType == type && list[l].ID.ID == id)
                {
                    isToAdd = false;
                    break;
                }
            }
            if (isToAdd)
            {
                for (int d = 0; d < this.DataListSelectedCylinderItems.Count; d++)
                {
                    if (this.DataListSelectedCylinderItems[d].ID.ItemType == type)
                    {
                        if (this.DataListSelectedCylinderItems[d].ID.ID == id)
                        {
                            // For example, with key 12 and state true, group 12 is added closed;
                            // with state false it is added opened; group 13 is added opened in
                            // both cases.
                            if (this.ChangeSynchronizationOnlySelectedKey == id)
                            {
                                if (!this.ChangeSynchronizationOnlySelectedState)
                                {
                                    this.DataListSelectedCylinderItems[d].NodeState = ListNodeState.Opened;
                                }
                                else
                                {
                                    this.DataListSelectedCylinderItems[d].NodeState = ListNodeState.Closed;
                                }
                                
                            }
                            else
                            {
                                this.DataListSelectedCylinderItems[d].NodeState = ListNodeState.Opened;
                            }

                            list.Add(this.DataListSelectedCylinderItems[d]);
                            return;
                        }
                    }
                }
            }
            else
            {
                for (int d = 0; d < this.DataListSelectedCylinderItems.Count; d++)
                {
                    if (list[d].ID.ItemType == type)
                    {
                        if (list[d].ID.ID == id)
                        {
                            // Same close condition as when appending, so a group that is already
                            // present reaches the same state a newly added one would.
                            if (this.ChangeSynchronizationOnlySelectedState &&
                                this.ChangeSynchronizationOnlySelectedKey == id)
                            {
                                // Already closed
                                if (list[d].NodeState == ListNodeState.Closed)
                                {
                                    break;
                                }

                                list[d].NodeState = ListNodeState.Closed;
                                return;
                            }
                            else
                            {
                                // Already opened
                                if (list[d].NodeState == ListNodeState.Opened)
                                {
                                    break;
                                }

                                list[d].NodeState = ListNodeState.Opened;
                                return;
                            }


                        }
                    }
                }
            }
        }


        /// <summary>
        /// Creates fresh empty collections. OnSelectionCylinderChanged clears and fills these, so
        /// this must run before the first cylinder selection change.
        /// </summary>
        private void InitializeSelectedItemsLists()
        {
            this.VerticalListSelectedItems = new ObservableCollection<object>();
            this.HorizontalListSelectedItems = new ObservableCollection<object>();
        }

        #endregion


        #region Utilities

        /// <summary>
        /// Clears both job flags and counters, then sets them again from the job services for the
        /// current system. Change notifications are raised for all four properties at the end, even
        /// when the values did not change.
        /// </summary>
        private void ResetJobsInformation()
        {
            this.IsJobable = false;
            this.IsJobableDynamicKeys = false;
            this.CylinderJobsPending = "";
            this.DynamicKeyJobsPending = "";

            ICylinderJobsService cylinderJobsService = ServiceLocator.Current.GetService<ICylinderJobsService>();
            IDynamicKeyJobsService dynamicKeyJobsService = ServiceLocator.Current.GetService<IDynamicKeyJobsService>();

            var systemID = ProgramContext.Current.System.CurrentSystem.ID;
            // The cylinder counter text is the number of cylinder sides with jobs, filled only
            // when the system has any cylinder job. For example, if jobs exist and the side count
            // is 3, IsJobable is true and CylinderJobsPending is "3"; with no jobs the flag stays
            // false and the text stays empty.
            if (cylinderJobsService.GetCylinderJobsBySystem(systemID).Count > 0)
            {
                this.IsJobable = true;
                this.CylinderJobsPending = cylinderJobsService.CountCylinderSidesWithJobs(systemID).ToString();
            }

            // The dynamic key count is queried twice: once for the check and once for the text.
            if (dynamicKeyJobsService.CountDynamicKeysWithJobs(systemID) > 0)
            {
                this.IsJobableDynamicKeys = true;
                this.DynamicKeyJobsPending = dynamicKeyJobsService.CountDynamicKeysWithJobs(systemID).ToString();
            }

            this.Changed(() => this.CylinderJobsPending);
            this.Changed(() => this.IsJobable);
            this.Changed(() => this.DynamicKeyJobsPending);
            this.Changed(() => this.IsJobableDynamicKeys);
        }

        #endregion


        #region Scanner key

        /// <summary>
        /// Checks for pending electronic key job.
        /// </summary>
        /// <returns></returns>
        private Boolean CheckForPendingElectronicKeyJob()
        {
            // Returns true when the key being edited has one of the two dynamic-key pending
            // statuses. Otherwise, and only with a remote licence, it asks the job service about
            // pending jobs for the current system. With no key being edited, only the remote check
            // can return true.
            if (ProgramContext.Current.Lockchart.KeyBeingEdited != null)
            {
                if (ProgramContext.Current.Lockchart.KeyBeingEdited.JobElementStatus == JobElementStatus.CurrentDynamicKeyPending)
                {
                    return true; 
                }
                if (ProgramContext.Current.Lockchart.KeyBeingEdited.JobElementStatus == JobElementStatus.DynamicKeyPending)
                {
                    return true; 
                }
            }
            // Without a remote licence, system-wide pending jobs are not considered and the result
            // is false unless the edited key's status matched.
            if (this.RemoteLicensed)
            {
                var jobs = ServiceLocator.Current.GetService<IDynamicKeyJobsService>();
                var systemID = ProgramContext.Current.System.CurrentSystem.ID;
                if (jobs.AreTherePendingJobsForSystem(systemID, null))
                {
                    return true; 
                }
            }

            return false;
        }

        #endregion


        #region Blinking properties

        /// <summary>
        /// Sets up a 1000 ms timer without starting it; it must be started elsewhere for the blink
        /// to end.
        /// </summary>
        private void InitializeBlinkingProperties()
        {
            this.blinkingTimer = new System.Timers.Timer();
            this.blinkingTimer.Interval = 1000;
            this.blinkingTimer.Elapsed += new System.Timers.ElapsedEventHandler(this.OnTimedEventBlinking);
        }



        /// <summary>
        /// Stops the timer first, so the blink ends after a single interval instead of repeating.
        /// System.Timers raises Elapsed on a thread-pool thread unless a SynchronizingObject is
        /// set, and none is set here. BlinkingEditMode is cleared and HorizontalColumns is notified
        /// so the columns redraw.
        /// </summary>
        private void OnTimedEventBlinking(object source, ElapsedEventArgs e)
        {
            this.blinkingTimer.Stop();
            this.BlinkingEditMode = false;
            this.Changed(() => this.HorizontalColumns);
        }

        #endregion


        #region Setup

        /// <summary>
        /// Loads the lockchart options from the user configuration
        /// </summary>
        private void LoadConfigurationOptions()
        {
            // Copies the values as stored without validating them. An out-of-range ZoomValue is
            // handled later by the default case of the zoom setup methods.
            this.HeaderLegendExpanded = this.UserConfigurationService.UserConfiguration.Lockchart.HeaderExpanded;
            this.SectionLeft = this.UserConfigurationService.UserConfiguration.Lockchart.SplitterLeft;
            this.SectionTop = this.UserConfigurationService.UserConfiguration.Lockchart.SplitterTop;
            this.ZoomValue = this.UserConfigurationService.UserConfiguration.Lockchart.ZoomValue;
        }

        /// <summary>
        /// Setup the Horizontal and Vertical columns
        /// </summary>
        private void SetupColumns()
        {
            // Initializate the columns
            if (this.UserConfigurationService.UserConfiguration.Lockchart.Flipped)
            {
                // The Flipped option swaps which column section feeds each axis: when flipped,
                // cylinders are on the vertical axis and keys on the horizontal one. Columns are
                // loaded per current system and authenticated user.
                this.VerticalColumns = ColumnsActions.GetColumnsByUser(UIModel.Columns.ColumnsSection.LockchartCylinders, ProgramContext.Current.System.CurrentSystem.ID, ProgramContext.Current.Authentication.AuthenticatedUser.ID);
                this.HorizontalColumns = ColumnsActions.GetColumnsByUser(UIModel.Columns.ColumnsSection.LockchartKeys, ProgramContext.Current.System.CurrentSystem.ID, ProgramContext.Current.Authentication.AuthenticatedUser.ID);
            }
            else
            {
                this.VerticalColumns = ColumnsActions.GetColumnsByUser(UIModel.Columns.ColumnsSection.LockchartKeys, ProgramContext.Current.System.CurrentSystem.ID, ProgramContext.Current.Authentication.AuthenticatedUser.ID);
                this.HorizontalColumns = ColumnsActions.GetColumnsByUser(UIModel.Columns.ColumnsSection.LockchartCylinders, ProgramContext.Current.System.CurrentSystem.ID, ProgramContext.Current.Authentication.AuthenticatedUser.ID);
            }
        }

        /// <summary>
        /// Maps zoom levels 1 to 5 to the four numbers passed to Horizontal.SetupZoom. Unlike
        /// SetupZoom, it raises no list notifications and does not save the configuration.
        /// </summary>
        private void SetupZoomStartUpdate()
        {
            switch (this.ZoomValue)
            {
                case 1:
                    this.Horizontal.SetupZoom(20, 9, 3, 1);
                    break;
                case 2:
                    this.Horizontal.SetupZoom(25, 11, 4, 1);
                    break;
                case 3:
                    this.Horizontal.SetupZoom(30, 11, 4, 1);
                    break;
                case 4:
                    this.Horizontal.SetupZoom(35, 12, 6, 2);
                    break;
                case 5:
                    this.Horizontal.SetupZoom(40, 14, 6, 2);
                    break;
                // Any level outside 1 to 5 resets ZoomValue to 3 and applies the numbers given in
                // this branch.
                default:
                    this.ZoomValue = 3;
                    this.Horizontal.SetupZoom(35, 12, 6, 2);
                    break;
            }
        }

        /// <summary>
        /// Setup the ZoomValue based on ZoomOption
        /// </summary>
        private void SetupZoom()
        {
            // Applies the same level-to-numbers mapping through Horizontal.SetZoom, notifies both
            // lists so they redraw, and then saves the level.
            switch (this.ZoomValue)
            {
                case 1:
                    this.Horizontal.SetZoom(20, 9, 3, 1);
                    break;
                case 2:
                    this.Horizontal.SetZoom(25, 11, 4, 1);
                    break;
                case 3:
                    this.Horizontal.SetZoom(30, 11, 4, 1);
                    break;
                case 4:
                    this.Horizontal.SetZoom(35, 12, 6, 2);
                    break;
                case 5:
                    this.Horizontal.SetZoom(40, 14, 6, 2);
                    break;
                default:
                    this.ZoomValue = 3;
                    this.Horizontal.SetZoom(35, 12, 6, 2);
                    break;
            }

            // Refresh the UI with the new zoom data
            this.Changed(() => this.VerticalList);
            this.Changed(() => this.HorizontalList);

            // The level is stored as int and saved per system and user. Because the default case
            // rewrites ZoomValue first, an invalid level is saved as 3.
            this.UserConfigurationService.UserConfiguration.Lockchart.ZoomValue = (int)this.ZoomValue;
            this.UserConfigurationService.UpdateUserConfiguration(ProgramContext.Current.System.CurrentSystem.ID, ProgramContext.Current.Authentication.AuthenticatedUser.ID, this.UserConfigurationService.UserConfiguration);
        }

        #endregion
    }
}
