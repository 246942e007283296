/*
 * Message handlers of the lockchart fragment view model react to cylinder changes, layout events
 * and job notices, and the commands region exposes its bindable commands. Cylinders sit on the
 * horizontal axis (horizontalItems) unless the lockchart controller is flipped, in which case they
 * sit on verticalItems, so each handler that touches the list has two mirrored branches. Each
 * handler for a cylinder change first puts the cylinder list service into Normal data mode.
 * CylinderUpdatedMessage instead edits the axis in place and reruns the search. The create,
 * delete, multiple-create and lockchart-update handlers apply the change through the service and
 * then call the RefreshCylinderListLockchartMessage handler, which reloads the filtered list,
 * restores a selection index and feeds SearchContext2. CylinderUpdatedForLockchartMessage sets
 * skipNextCylinderUpdatedMessage so that the next CylinderUpdatedMessage received is dropped once.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;
using ElvoTor.Context;
using ElvoTor.CustomControls.Interfaces;
using ElvoTor.DataModel;
using ElvoTor.DataModel.Lists.CylinderList;
using ElvoTor.Infrastructure.Messenger;
using ElvoTor.Localization;
using ElvoTor.Messages.Cylinders;
using ElvoTor.Messages.Header;
using ElvoTor.Messages.Jobs;
using ElvoTor.Messages.List;
using ElvoTor.Messages.Lockchart;
using ElvoTor.Modules.BRISANIACoreWrapper.Enumerations.Access;
using ElvoTor.Modules.BRISANIACoreWrapper.Enumerations.CylinderGroup;
using ElvoTor.Modules.BRISANIACoreWrapper.Types.LegendEntry;
using ElvoTor.Services.Interfaces;
using ElvoTor.Themes.Utils;
using ElvoTor.Types.Cylinders;
using ElvoTor.Types.Fragments;
using ElvoTor.Types.Lockchart;
using ElvoTor.UIModel.Columns;
using ElvoTor.UIModel.ProgramState.Columns;
using ElvoTor.Utils.Extensions;
using ElvoTor.Utils.Lockchart.Filtering;
using ElvoTor.Utils.RemoteApi;
using ElvoTor.Utils.Sorting;
using ElvoTor.ViewModels.Bases;
using ElvoTor.ViewModels.General;
using ElvoTor.ViewModels.TreeCommon;
using ElvoTor.Views.Cylinders;
using ElvoTor.CustomControls.Rendering.Lockchart.DataContext;
using ElvoTor.CustomControls.Rendering.Lockchart;
using ElvoTor.ViewModels.Cylinders;
using ElvoTor.CustomControls.Rendering.Lockchart.DataContext.CylinderGroup;
using ElvoTor.ViewModels.Keys;
using ElvoTor.ViewModels.KeyUsage;
using ElvoTor.Messages.KeyUsage;
using ElvoTor.Utils.UI;
using ElvoTor.Messages.Windows;
using ElvoTor.Messages.FragmentManagement;
using ElvoTor.ViewModels.CylinderUsage;
using ElvoTor.Messages.Usages;
using ElvoTor.Messages.Themes;
using ElvoTor.Types.General;
using ElvoTor.Types;
using ElvoTor.Types.Keys;
using ElvoTor.Files.Sync;
using System.IO.Compression;
using ElvoTor.Views.Sync;
using ElvoTor.Messages.ICG;
using ElvoTor.Types.ProgramState;
using ElvoTor.Types.ProgramState.UI;
using ElvoTor.DataModel.Lists.KeyList;
using ElvoTor.CustomControls.Rendering.Lockchart.Print;
using ElvoTor.CustomControls.Render;
using System.Windows;
using ElvoTor.UIModel.ColumnsLockchart;

namespace ElvoTor.ViewModels.Fragments.Lockchart
{
    public partial class ViewModelFragmentLockchart : ViewModelSearchableLockchart<KeyListItemAdapter, CylinderListItemAdapter>
    {
        #region Message Handlers
        /// <summary>
        /// Replaces the updated cylinder in place on whichever axis holds cylinders, reruns the
        /// search, then restores both selections and raises change notifications. It returns
        /// without changes when the skip flag is set, when the new adapter has IDSystem 0, or when
        /// no item on the axis has the message cylinder's ID.
        /// </summary>
        private void Receive(CylinderUpdatedMessage inMessage)
        {

            // The flag is cleared as it is consumed, so exactly one CylinderUpdatedMessage is
            // ignored for each CylinderUpdatedForLockchartMessage that set it.
            if (skipNextCylinderUpdatedMessage == true)
            {
                skipNextCylinderUpdatedMessage = false;
                return;
            }
            // The adapter type is chosen from IDCylinderGroup: a nonzero group id gives a grouped
            // adapter marked CylinderGrouped, and zero gives a plain adapter marked Cylinder.
            CylinderListItemAdapter newCyl = new CylinderListItemCylinderAdapter(new Cylinder());
            if (inMessage.Cylinder.IDCylinderGroup != 0)
            {
                newCyl = new CylinderListItemCylinderGroupedAdapter(inMessage.Cylinder);
                newCyl.ID.ItemType = CylinderListItemType.CylinderGrouped;
            }
            else
            {
                newCyl = new CylinderListItemCylinderAdapter(inMessage.Cylinder);
                newCyl.ID.ItemType = CylinderListItemType.Cylinder;
            }
            // An adapter with IDSystem 0 ends the handler before the data mode, sales mode or any
            // list is touched.
            if (newCyl.IDSystem == 0)
            {
                return;
            }

            CylinderListLockchartService.SetDataMode(cylinderListItems, CylinderListDataMode.Normal);

            // Temp later holds the key items from the other axis after the search, so the
            // previously selected key can be found again by IDSystem.
            ObservableCollection<KeyListItemAdapter> Temp = new ObservableCollection<KeyListItemAdapter>();
            SetSalesMode(false);

            // When not flipped, cylinders are the horizontal axis, backed by
            // horizontalItems with selection selectedHorizontalItem.
            // The flipped branch mirrors this on the vertical fields.
            if (lockchartController.Flipped == false)
            {
                // The axis is copied into a typed collection so the item can be found by ID and
                // replaced. horizontalItems is then cleared and refilled in the same order, so
                // only the matching slot changes.
                ObservableCollection<CylinderListItemAdapter> cylListTemp = new ObservableCollection<CylinderListItemAdapter>();

                for (int i = 0; i < horizontalItems.Count; i++)
                {

                    cylListTemp.Add(horizontalItems[i] as CylinderListItemAdapter);
                }
                // A cylinder that is not on the axis, for example because it is filtered out,
                // leaves everything as it was.
                if (cylListTemp.FirstOrDefault(x => x.ID.ID == inMessage.Cylinder.ID) == null)
                {
                    return;
                }
                // Only the first item whose ID.ID matches is replaced; with items [A(5), B(7),
                // C(9)] and message ID 7 the axis becomes [A, new, C].
                cylListTemp[cylListTemp.IndexOf(cylListTemp.FirstOrDefault(x => x.ID.ID == inMessage.Cylinder.ID))] = newCyl;
                horizontalItems.Clear();
                for (int i = 0; i < cylListTemp.Count; i++)
                {
                    horizontalItems.Add(cylListTemp[i]);
                }

                // The selected key is captured before SearchButtonCommand runs, because the search
                // may rebuild both axes; it is matched again by IDSystem afterwards.
                KeyListItemAdapter currentKey = (KeyListItemAdapter)SelectedVerticalItem;
                SearchButtonCommand.Execute(null);

                // The copy is rebuilt from horizontalItems because the search may have changed
                // what the axis contains.
                cylListTemp.Clear();
                for (int i = 0; i < horizontalItems.Count; i++)
                {
                    cylListTemp.Add(horizontalItems[i] as CylinderListItemAdapter);
                }
                for (int i = 0; i < verticalItems.Count; i++)
                {
                    Temp.Add(verticalItems[i] as KeyListItemAdapter);
                }
                if (cylListTemp.FirstOrDefault(x => x.IDSystem != inMessage.Cylinder.IDSystem) != null)
                {
                    selectedHorizontalItem = cylListTemp.FirstOrDefault(x => x.IDSystem != inMessage.Cylinder.IDSystem);
                }
                else
                {
                    selectedHorizontalItem = horizontalItems.FirstOrDefault();
                }
                // A previously selected key is looked up by IDSystem in the refreshed keys; if it
                // is no longer listed the selection becomes null. With no previous key the first
                // key is used, or null when there are none.
                if (currentKey != null)
                {
                    selectedVerticalItem = Temp.FirstOrDefault(x => x.IDSystem == currentKey.IDSystem);
                }
                else
                {
                    selectedVerticalItem = Temp.FirstOrDefault();
                }
                // The backing fields were assigned directly, so these notifications are what make
                // the bindings pick up the new selections and list.
                Changed("SelectedVerticalItem");
                Changed("SelectedHorizontalItem");
                Changed("HorizontalItems");
            }
            else
            {
                // Flipped layout: cylinders are on verticalItems and keys on horizontalItems, and
                // the steps mirror the branch above.
                ObservableCollection<CylinderListItemAdapter> cylListTemp = new ObservableCollection<CylinderListItemAdapter>();
                for (int i = 0; i < verticalItems.Count; i++)
                {
                    cylListTemp.Add(verticalItems[i] as CylinderListItemAdapter);
                }
                if (cylListTemp.FirstOrDefault(x => x.ID.ID == inMessage.Cylinder.ID) == null)
                {
                    return;
                }
                cylListTemp[cylListTemp.IndexOf(cylListTemp.FirstOrDefault(x => x.ID.ID == inMessage.Cylinder.ID))] = newCyl;
                verticalItems.Clear();
                for (int i = 0; i < cylListTemp.Count; i++)
                {
                    verticalItems.Add(cylListTemp[i]);
                }

                // The explicit cast throws InvalidCastException if the selected horizontal object
                // is not a KeyListItemAdapter; a null selection passes through as null.
                KeyListItemAdapter currentCyl = (KeyListItemAdapter)SelectedHorizontalItem;
                SearchButtonCommand.Execute(null);

                cylListTemp.Clear();
                for (int i = 0; i < verticalItems.Count; i++)
                {
                    cylListTemp.Add(verticalItems[i] as CylinderListItemAdapter);
                }
                for (int i = 0; i < horizontalItems.Count; i++)
                {
                    Temp.Add(horizontalItems[i] as KeyListItemAdapter);
                }
                if (cylListTemp.FirstOrDefault(x => x.IDSystem != inMessage.Cylinder.IDSystem) != null)
                {
                    selectedVerticalItem = cylListTemp.FirstOrDefault(x => x.IDSystem != inMessage.Cylinder.IDSystem);
                }
                else
                {
                    selectedVerticalItem = verticalItems.FirstOrDefault();
                }
                if (currentCyl != null)
                {
                    selectedHorizontalItem = Temp.FirstOrDefault(x => x.IDSystem == currentCyl.IDSystem);
                }
                else
                {
                    selectedHorizontalItem = Temp.FirstOrDefault();
                }
                Changed("SelectedHorizontalItem");
                Changed("SelectedVerticalItem");
                Changed("VerticalItems");
            }
        }
        /// <summary>
        /// Applies an update that can move a cylinder between groups by working on the service's
        /// data, then rebuilds the whole cylinder list through the refresh handler instead of
        /// patching the axis.
        /// </summary>
        private void Receive(CylinderUpdatedForLockchartMessage inMessage)
        {
            // The next CylinderUpdatedMessage received is skipped, since the full refresh at the
            // end of this handler already shows the change.
            skipNextCylinderUpdatedMessage = true;
            CylinderListLockchartService.SetDataMode(cylinderListItems, CylinderListDataMode.Normal);

            // The item type is taken from the old group id: a nonzero IDOldCylinderGroup means the
            // cylinder was grouped before the update, so the service treats the entity as
            // CylinderGrouped.
            CylinderListItemType itemType = CylinderListItemType.Cylinder;
            if (inMessage.IDOldCylinderGroup != 0)
            {
                itemType = CylinderListItemType.CylinderGrouped;
            }

            // The order is reset for the cylinder's system, update the entity against its old
            // group, move it from the old group id to the new one, and then refresh the list.
            CylinderListLockchartService.Reset(inMessage.Cylinder.IDSystem, true);
            CylinderListLockchartService.UpdateEntity(new CylinderListItemCylinderAdapter(inMessage.Cylinder), itemType, inMessage.IDOldCylinderGroup);
            CylinderListLockchartService.UpdateCylinderFromCylinderGroup(inMessage.IDOldCylinderGroup, inMessage.IDNewCylinderGroup);
            Receive(new RefreshCylinderListLockchartMessage());
        }
        /// <summary>
        /// Wraps the new cylinder in a plain adapter, lets the service add it, and rebuilds the
        /// axis through the refresh handler.
        /// </summary>
        private void Receive(CylinderCreatedMessage inMessage)
        {
            CylinderListLockchartService.SetDataMode(cylinderListItems, CylinderListDataMode.Normal);
            CylinderListItemCylinderAdapter newCylinder = new CylinderListItemCylinderAdapter(inMessage.Cylinder);
            CylinderListLockchartService.CreateCylinder(newCylinder);
            Receive(new RefreshCylinderListLockchartMessage());
        }
        /// <summary>
        /// Removes the cylinder through the service and rebuilds the axis through the refresh
        /// handler.
        /// </summary>
        private void Receive(CylinderDeletedMessage inMessage)
        {
            CylinderListLockchartService.SetDataMode(cylinderListItems, CylinderListDataMode.Normal);
            CylinderListLockchartService.DeleteCylinder(inMessage.Cylinder);
            Receive(new RefreshCylinderListLockchartMessage());
        }
        /// <summary>
        /// The service returns one adapter for the created batch. If it is grouped, the group entry
        /// on the cylinder axis whose ID.ID equals the underlying cylinder's IDCylinderGroup is
        /// passed to UpdateCylinderGroup, and the loop stops at the first such entry. The refresh
        /// runs in every case.
        /// </summary>
        private void Receive(MultipleCylinderCreatedMessage inMessage)
        {
            CylinderListLockchartService.SetDataMode(cylinderListItems, CylinderListDataMode.Normal);
            CylinderListItemAdapter newCylinder = CylinderListLockchartService.CreateMultipleCylinder(inMessage.Cylinders);
            if (newCylinder is CylinderListItemCylinderGroupedAdapter)
            {
                if (LockchartController.Flipped)
                {
                    foreach (var cylinderListItem in VerticalItems)
                    {
                        if (((CylinderListItemAdapter)cylinderListItem).ID.ID == (newCylinder as CylinderListItemCylinderGroupedAdapter).UnderlyingCylinder.IDCylinderGroup)
                        {
                            // The Type check limits the cast to group entries; an item with the
                            // same ID but another type is passed over and the search continues.
                            if (((CylinderListItemAdapter)cylinderListItem).Type == CylinderListItemTypeType.G)
                            {
                                CylinderListLockchartService.UpdateCylinderGroup((CylinderListItemCylinderGroupAdapter)cylinderListItem);
                                break;
                            }
                        }
                    }
                }
                else
                {
                    foreach (var cylinderListItem in HorizontalItems)
                    {
                        if (((CylinderListItemAdapter)cylinderListItem).ID.ID == (newCylinder as CylinderListItemCylinderGroupedAdapter).UnderlyingCylinder.IDCylinderGroup)
                        {
                            if (((CylinderListItemAdapter)cylinderListItem).Type == CylinderListItemTypeType.G)
                            {
                                CylinderListLockchartService.UpdateCylinderGroup((CylinderListItemCylinderGroupAdapter)cylinderListItem);
                                break;
                            }
                        }
                    }
                }
            }
            Receive(new RefreshCylinderListLockchartMessage());
        }
        /// <summary>
        /// Reloads the cylinder list for the current system using the selected filter states and
        /// structure, puts it into a new collection for the cylinder axis, and chooses the index to
        /// select. It then gives the list to SearchContext2, sets the selection and raises a search
        /// reset.
        /// </summary>
        private void Receive(RefreshCylinderListLockchartMessage inMessage)
        {
            // isCylinderListRefreshing stays true until the search source has been
            // replaced below. c3377dc8f7db1f5a1c495f1dfa9577889 is only set here.
            isCylinderListRefreshing = true;
            c3377dc8f7db1f5a1c495f1dfa9577889 = true;
            Int32 oldIndex = 0;
            Int32 cylGroupindex = -1;
            idCylGroup = inMessage.IDCylGroup;
            isCylinderNodeClosed = inMessage.Closed;
            // The list is fetched for ProgramContext's current system ID, so it reflects the
            // service state after any change made by the calling handler.
            cylinderListItems = CylinderListLockchartService.GetCylinderListBySystem(ElvoTor.Context.ProgramContext.Current.System.CurrentSystem.ID, this.SelectedFilterStates, true, SelectedFilterStructure);
            
            if (lockchartController.Flipped == false)
            {
                // The old selection's index is read before the collection is replaced; IndexOf
                // gives -1 when the selection was null or is not in the list.
                oldIndex = horizontalItems.IndexOf(selectedHorizontalItem);
                horizontalItems = new ObservableCollection<object>();

                for (int i = 0; i < cylinderListItems.Count; i++)
                {
                    horizontalItems.Add(cylinderListItems[i]);

                    // While copying, the position of the entry whose ID equals IDCylGroup and
                    // whose ItemType is CylinderGroup is recorded; if several match, the last one
                    // wins. An IDCylGroup of 0 skips the check.
                    if (inMessage.IDCylGroup != 0)
                    {
                        if (cylinderListItems[i].ID.ID == inMessage.IDCylGroup)
                        {
                            if (cylinderListItems[i].ID.ItemType == CylinderListItemType.CylinderGroup)
                            {
                                cylGroupindex = i;
                            }
                        }
                    }
                }
                // The index is clamped into range: an old index of 8 with 5 items becomes 4, and
                // -1 becomes 0. With an empty list no clamping is needed, because the selection
                // becomes null.
                if (horizontalItems.Count > 0)
                {
                    if (oldIndex > 0)
                    {
                        if (oldIndex >= horizontalItems.Count)
                        {
                            oldIndex = horizontalItems.Count - 1;
                        }
                    }
                    if (oldIndex < 0)
                    {
                        oldIndex = 0;
                    }
                }
                // A found group overrides the clamped index, so a group at position 3 is selected
                // whatever was selected before.
                if (cylGroupindex != -1)
                {
                    oldIndex = cylGroupindex;
                }
                // The chosen index is also kept in cylinderIndexToSelect.
                cylinderIndexToSelect = oldIndex;
                // The search source is replaced before isCylinderListRefreshing is
                // cleared.
                SearchContext2.SetSourceData(cylinderListItems);
                isCylinderListRefreshing = false;
                // The selection is read from the new collection at the chosen index, or is null
                // when the list is empty.
                selectedHorizontalItem = horizontalItems.Count > 0 ? horizontalItems[oldIndex] : null;
                Changed("SelectedHorizontalItem");
            }
            else
            {
                // Flipped mirror: the same index recovery, group lookup and clamping are done on
                // verticalItems.
                oldIndex = verticalItems.IndexOf(selectedVerticalItem);
                verticalItems = new ObservableCollection<object>();

                for (int i = 0; i < cylinderListItems.Count; i++)
                {
                    verticalItems.Add(cylinderListItems[i]);

                    if (inMessage.IDCylGroup != 0)
                    {
                        if (cylinderListItems[i].ID.ID == inMessage.IDCylGroup)
                        {
                            if (cylinderListItems[i].ID.ItemType == CylinderListItemType.CylinderGroup)
                            {
                                cylGroupindex = i;
                            }
                        }
                    }
                }
                if (verticalItems.Count > 0)
                {
                    if (oldIndex > 0)
                    {
                        if (oldIndex >= verticalItems.Count)
                        {
                            oldIndex = verticalItems.Count - 1;
                        }
                    }
                    if (oldIndex < 0)
                    {
                        oldIndex = 0;
                    }
                }
                if (cylGroupindex != -1)
                {
                    oldIndex = cylGroupindex;
                }
                cylinderIndexToSelect = oldIndex;
                SearchContext2.SetSourceData(cylinderListItems);
                isCylinderListRefreshing = false;
                selectedVerticalItem = verticalItems.Count > 0 ? verticalItems[oldIndex] : null;
                Changed("SelectedVerticalItem");
            }
            // After either branch a search reset is raised with fresh arguments typed for cylinder
            // adapters.
            OnResetSearch(new ElvoTor.Utils.Search.ResetSearchEventArgs<ElvoTor.DataModel.Lists.CylinderList.CylinderListItemAdapter>());
        }
        /// <summary>
        /// Only column changes for the lockchart cylinder or key sections reapply columns; changes
        /// to any other section are ignored.
        /// </summary>
        private void Receive(ElvoTor.Messages.Columns.ColumnsChangedMessage inMessage)
        {
            if ((inMessage.ColumnsDataModel.Collection == ColumnsSection.LockchartCylinders) ||
                (inMessage.ColumnsDataModel.Collection == ColumnsSection.LockchartKeys))
            {
                ApplyColumnsChanged();
            }
        }
        /// <summary>
        /// Repaint runs only when a controller is present; otherwise the request is dropped.
        /// </summary>
        private void Receive(RefreshLockchartRequestMessage inMessage)
        {
            if (LockchartController != null)
            {
                LockchartController.Repaint();
            }
        }
        private void Receive(FocusToLockchartRequestMessage inMessage)
        {
            LockchartController.GiveFocusToLockchartAccesses();
        }
        /// <summary>
        /// Acts only for the main window while slot "Programs.Main.Slot2" shows the lockchart
        /// fragment. It derives a minimum width from MinResolution and the UI language, then sets
        /// the low-resolution flag both in the program context and on this view model.
        /// </summary>
        private void Receive(MainWindowSizeChangedMessage inMessage)
        {
            if (inMessage.Window is ElvoTor.Views.General.ViewMain)
            {
                if (FragmentManager.GetSlot("Programs.Main.Slot2").CurrentFragment.FragmentType == FragmentType.Lockchart)
                {
                    // The default offset is 375; IT uses 620, FR 450, PT, SP and pt_BR 660, and RU
                    // and AR 520. For example, FR with an apply-DK button visible needs
                    // MinResolution + 500.
                    Int32 minWidth = MainButtonsMinWidth.MinResolution + 375;

                    if(LanguageManager.IDLanguage == "IT")
                    {
                        minWidth = MainButtonsMinWidth.MinResolution + 620;
                    }
                    if (LanguageManager.IDLanguage == "FR")
                    {
                        minWidth = MainButtonsMinWidth.MinResolution + 450;
                    }
                    if (LanguageManager.IDLanguage == "PT" || LanguageManager.IDLanguage == "SP" || LanguageManager.IDLanguage == "pt_BR")
                    {
                        minWidth = MainButtonsMinWidth.MinResolution + 660;
                    }
                    if (LanguageManager.IDLanguage == "RU" || LanguageManager.IDLanguage == "AR")
                    {
                        minWidth = MainButtonsMinWidth.MinResolution + 520;
                    }
                    if (ApplyDKChangesVisible2 || ApplyDKChangesVisible)
                    {
                        minWidth = minWidth + 50;
                    }
                    // The comparison is strict, so a window exactly as wide as minWidth is not
                    // treated as low resolution.
                    if (inMessage.Size.Width < minWidth)
                    {
                        ElvoTor.Context.ProgramContext.Current.UI.IsLowResolution = true;
                        IsLowResolution = true;
                    }
                    else
                    {
                        ElvoTor.Context.ProgramContext.Current.UI.IsLowResolution= false;
                        IsLowResolution = false;
                    }
                    // All three flags are announced, since the width limit depends on the apply-DK
                    // visibility.
                    Changed("IsLowResolution");
                    Changed("ApplyDKChangesVisible");
                    Changed("ApplyDKChangesVisible2");
                }
            }
        }
        /// <summary>
        /// Rebuilds the service notification text whenever the job notifications change.
        /// </summary>
        private void Receive(RefreshJobNotificationsMessage inMessage)
        {
            RefreshServiceNotificationText();
        }

        #endregion

        #region Commands
        /// <summary>
        /// These command properties have plain setters with no change notification, so a binding
        /// sees whatever the field holds when it reads the property.
        /// </summary>
        public ICommand OnSplitterMovedCommand
        {
            get { return onSplitterMovedCommand; }
            set
            {
                onSplitterMovedCommand = value;
            }
        }
        public ICommand VerticalColumnsChangedCommand
        {
            get { return verticalColumnsChangedCommand; }
            set
            {
                verticalColumnsChangedCommand = value;
            }
        }
        public ICommand HorizontalColumnsChangedCommand
        {
            get { return horizontalColumnsChangedCommand; }
            set
            {
                horizontalColumnsChangedCommand = value;
            }
        }
        public ICommand ExpandLegendCommand
        {
            get { return expandLegendCommand; }
            set
            {
                expandLegendCommand = value;
            }
        }
        public ICommand CollapseExpandLegendCommand
        {
            get { return collapseExpandLegendCommand; }
            set
            {
                collapseExpandLegendCommand = value;
            }
        }
        public ICommand ShowSelectColumnsViewCommand
        {
            get { return showSelectColumnsViewCommand; }
            set
            {
                showSelectColumnsViewCommand = value;
            }
        }
        public ICommand FlipLockchartCommand
        {
            get { return flipLockchartCommand; }
            set
            {
                flipLockchartCommand = value;
            }
        }
        public ICommand ScanKeyCommand
        {
            get { return scanKeyCommand; }
            set
            {
                scanKeyCommand = value;
            }
        }
        public ICommand JobListCommand
        {
            get { return jobListCommand; }
            set
            {
                jobListCommand = value;
            }
        }
        public ICommand ShowReportCommand
        {
            get { return showReportCommand; }
            set
            {
                showReportCommand = value;
            }
        }
        public ICommand AutoFillAccessesCommand
        {
            get { return autoFillAccessesCommand; }
            set
            {
                autoFillAccessesCommand = value;
            }
        }
        #endregion
    }
}
