/*
 * Handles message-driven updates to the lockchart view model. On a refresh message it either
 * inserts or removes the child rows of a toggled key line or group, or rebuilds the whole key axis
 * from a freshly loaded key list. A scanned key is looked up and, if found, becomes the key being
 * edited, with a lockchart refresh requested. Cylinder group create, update and delete messages
 * are applied through CylinderListLockchartService and then followed by a cylinder list refresh.
 * Key rows live in verticalItems or horizontalItems depending on lockchartController.Flipped, so
 * every step works on whichever axis holds the keys.
 */
using System;
using System.Linq;
using ElvoTor.AccessControl;
using ElvoTor.AccessControl.Attributes;
using ElvoTor.AccessControl.Interface;
using ElvoTor.CustomControls.Interfaces;
using ElvoTor.Services;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types;
using ElvoTor.Types.Common;
using ElvoTor.Types.Cylinders;
using ElvoTor.Types.Jobs;
using ElvoTor.Types.Keys;
using ElvoTor.ViewModels.Bases;
using ElvoTor.Messages.General;
using ElvoTor.Messages.List;
using ElvoTor.DataModel.Lists.KeyList;
using ElvoTor.Messages.Lockchart;
using ElvoTor.Context;
using ElvoTor.UI.Notifications;
using System.Timers;
using System.Collections.ObjectModel;
using ElvoTor.DataModel.ConfigurationItems;
using ElvoTor.Messages.CylinderGroups;
using ElvoTor.DataModel.Lists;
using ElvoTor.DataModel.Lists.CylinderList;
using ElvoTor.BackgroundServices;
using ElvoTor.Utils.Database;
using System.Collections.Generic;
using ElvoTor.Utils.DependencyInjection;
using System.ComponentModel.DataAnnotations;
using CliqCommon.Infrastructure.Database.Queries.Cylinders.QueryGetCylinders;
using ElvoTor.Utils;
using ElvoTor.Types.Lockchart;
using ElvoTor.Utils.Search;
using ElvoTor.AccessControl.Authorization;
using ElvoTor.Utils.Licensing;

namespace ElvoTor.ViewModels.Fragments.Lockchart
{
    /// <summary>
    /// Class to represent the Lockchart
    /// </summary>
    public partial class ViewModelFragmentLockchart : ViewModelSearchableLockchart<KeyListItemAdapter, CylinderListItemAdapter>
    {
        #region Methods   

        /// <summary>
        /// Allow refresh the Lockchart
        /// </summary>
        /// <param name="message"></param>
        private void RefreshLockchartList(RefreshListLockchartMessage message)
        {
            LogManager.LogTechnical("Method: (ViewModelFragmentLockchart/RefreshLockchartList)");

            // Returns before any flag or selection is touched when
            // c8173b9c1dc5258afcd7fb67c3eddc070 is set.
            if(c8173b9c1dc5258afcd7fb67c3eddc070)
                return;

            // isKeyListRefreshing stays true until one of the branches below has finished changing
            // the rows; c90988bb2b8a13b8b4158f8ae57a0ecc0 is set here and not reset in this
            // method.
            isKeyListRefreshing = true;
            c90988bb2b8a13b8b4158f8ae57a0ecc0 = true;
            keyIndexToSelect = -1;
            // In the full-rebuild branch below, IndexToSelect is compared with each item's ID.ID,
            // so there it acts as an item ID rather than a row position.
            keyIndexToSelect = message.IndexToSelect;

            // Closed is true when the toggled node is being collapsed and false when it is being
            // expanded.
            isKeyNodeClosed = message.Closed;

            keyListItemType = message.KeyListItemType;
            c66db5802056ff00ad9ce84571d788e77 = message.IndexToSelect;

            #region Lines and Groups       
            var selectedItem = message.KeyListItemAdapter;

            // Reloads the flat key list for the current system with the selected state and
            // structure filters; the partial update copies rows from it by position.
            keyListItems = KeyListLockchartService.GetKeyListBySystem(ProgramContext.Current.System.CurrentSystem.ID, SelectedFilterStates, false, SelectedFilterStructure);

            int newLockchartSelectedIndex = message.IndexToSelect;
            // A non-null adapter means one line or group node was toggled, so only its child rows
            // change; otherwise the whole key axis may be rebuilt.
            if (selectedItem != null)
            {
                ObservableCollection<object> collectionByDirection = new ObservableCollection<object>();

                // Keys sit on the vertical axis unless the chart is flipped. collectionByDirection
                // refers to the live displayed collection, so the inserts and removals below
                // change the shown rows directly.
                if (!lockchartController.Flipped)
                {
                    collectionByDirection = verticalItems;
                }
                else
                {
                    collectionByDirection = horizontalItems;
                }

                // This position in the reloaded list is also used as the node's position in the
                // displayed collection, so the rows above the node must match in both.
                newLockchartSelectedIndex = keyListItems.IndexOf(selectedItem);

                switch (keyListItemType)
                {
                    case KeyListItemType.KeyLine:

                        // Expanding a line inserts each following item at its own index until the
                        // next key line. Example: line at 2 and items G(3), K(4), L(5) inserts
                        // rows 3 and 4, then stops at the line at 5.
                        if (!isKeyNodeClosed) // Opening
                        {
                            for (int i = newLockchartSelectedIndex + 1; i < keyListItems.Count; i++)
                            {
                                if (keyListItems[i].ID.ItemType == KeyListItemType.KeyLine)
                                {
                                    break;
                                }

                                collectionByDirection.Insert(i, keyListItems[i]);
                            }
                        }
                        else // Closing
                        {
                            // Collapsing counts the displayed rows after the line up to the next
                            // key line or the end, then removes that many at index + 1; each
                            // removal shifts the next child into that slot.
                            int qty = 0;

                            for (int i = newLockchartSelectedIndex + 1; i < collectionByDirection.Count; i++)
                            {
                                if (((KeyListItemAdapter)collectionByDirection[i]).ID.ItemType == KeyListItemType.KeyLine)
                                {
                                    break;
                                }

                                qty++;
                            }

                            for (int i = 0; i < qty; i++)
                            {
                                collectionByDirection.RemoveAt(newLockchartSelectedIndex + 1);
                            }
                        }

                        // Notifies bindings so they re-read LockchartEdgeLocksbitter after the row
                        // change.
                        Changed(() => LockchartEdgeLocksbitter);
                    break;

                    case KeyListItemType.KeyGroup:

                        if (!isKeyNodeClosed) // Opening
                        {
                            // Expanding a group stops at the next line or group, so only the keys
                            // directly under the group are inserted.
                            for (int i = newLockchartSelectedIndex + 1; i < keyListItems.Count; i++)
                            {
                                if (keyListItems[i].ID.ItemType == KeyListItemType.KeyLine || keyListItems[i].ID.ItemType == KeyListItemType.KeyGroup)
                                {
                                    break;
                                }

                                collectionByDirection.Insert(i, keyListItems[i]);
                            }
                        }
                        else // Closing
                        {
                            int qty = 0;

                            // Copies the displayed rows into a typed collection so the
                            // electronic-key adapters can be picked out; the cast throws if a row
                            // is not a KeyListItemAdapter.
                            ObservableCollection<KeyListItemAdapter> keyLockchartList2 = new ObservableCollection<KeyListItemAdapter>();
                            foreach (var x in collectionByDirection)
                            {
                                var cb = (KeyListItemAdapter)x;
                                keyLockchartList2.Add(cb);
                            }

                            List<KeyListItemElectronicKeyAdapter> list = new List<KeyListItemElectronicKeyAdapter>(keyLockchartList2.ToList().OfType<KeyListItemElectronicKeyAdapter>());

                            // A LockchartShowStates value of 1 or 3 maps to ActiveElements, so the
                            // removal count comes from the active keys shown. Any other value uses
                            // the group's stored ElectronicKeyQty.
                            int lockchartShowStates = ServiceLocator.Current.GetService<IUserConfigurationService>().UserConfiguration.Lists.LockchartShowStates;
                            SelectionKeyCylinderStates selectonStates = SelectionKeyCylinderStates.AllElements;
                            if (lockchartShowStates == 1 || lockchartShowStates == 3)
                            {
                                selectonStates = SelectionKeyCylinderStates.ActiveElements;
                            }

                            if (selectonStates == SelectionKeyCylinderStates.AllElements)
                            {
                                qty = ((KeyListItemKeyGroupAdapter)collectionByDirection[newLockchartSelectedIndex]).UnderlyingKeyGroup.ElectronicKeyQty;
                            }
                            else
                            {
                                // Counts the active displayed keys whose GroupID matches the
                                // toggled group. Example: a group with 5 keys, 3 of them active,
                                // gives qty 3, so 3 rows after the group are removed.
                                list = list.FindAll(x => x.IsActive);
                                qty = list.FindAll(x => x.GroupID == ((KeyListItemKeyGroupAdapter)collectionByDirection[newLockchartSelectedIndex]).UnderlyingKeyGroup.ID).Count;
                            }
                                                     
                            for (int i = 0; i < qty; i++)
                            {
                                collectionByDirection.RemoveAt(newLockchartSelectedIndex + 1);
                            }
                        }

                        Changed(() => LockchartEdgeLocksbitter);
                        break;

                    default:
                        break;
                }
                // The structural change is finished; what follows only restores the selection.
                isKeyListRefreshing = false;
                keyListItemType = KeyListItemType.None;

                if (!lockchartController.Flipped)
                {
                    // When ca8ae8f992099fc95e25be48ffd07cba8 is false, the toggled node is
                    // selected again through the property setter at its new position in the
                    // displayed rows.
                    if (!ca8ae8f992099fc95e25be48ffd07cba8)
                    {
                        newLockchartSelectedIndex = verticalItems.IndexOf(selectedItem);
                        SelectedVerticalItem = verticalItems[newLockchartSelectedIndex];
                        Changed(() => LockchartEdgeLocksbitter);
                    }
                }
                else
                {
                    if (!ca8ae8f992099fc95e25be48ffd07cba8)
                    {
                        newLockchartSelectedIndex = horizontalItems.IndexOf(selectedItem);
                        SelectedHorizontalItem = horizontalItems[newLockchartSelectedIndex];
                        Changed(() => LockchartEdgeLocksbitter);
                    }
                }
            }
            else
            {
                // With no node adapter, the axis is rebuilt only when an ElectronicKey is given
                // and either ca8ae8f992099fc95e25be48ffd07cba8 is false or no displayed row has
                // that key's ID and ItemType.
                if (!lockchartController.Flipped)
                {
                    ObservableCollection<KeyListItemAdapter> collection = new ObservableCollection<KeyListItemAdapter>(verticalItems.OfType<KeyListItemAdapter>());

                    if (message.ElectronicKey != null && (!ca8ae8f992099fc95e25be48ffd07cba8 ||
                        (ca8ae8f992099fc95e25be48ffd07cba8 && collection.ToList().Find(item => item.ID.ID == message.ElectronicKey.ID &&
                                                                          item.ID.ItemType == message.ElectronicKey.ItemType) == null)))
                    {
                        // Re-adds every reloaded item. The row whose ID.ID equals IndexToSelect
                        // and whose type matches the message becomes the selection; if none
                        // matches, the index keeps the raw IndexToSelect value.
                        verticalItems.Clear();

                        for (int i = 0; i < keyListItems.Count; i++)
                        {
                            verticalItems.Add(keyListItems[i]);

                            if (keyListItems[i].ID.ID == message.IndexToSelect)
                            {
                                if (keyListItems[i].ID.ItemType == message.KeyListItemType)
                                {
                                    newLockchartSelectedIndex = i;
                                }
                            }

                        }

                        Changed(() => LockchartTopFixed);
                        isKeyListRefreshing = false;

                        // Clears the search text and gives SearchContext1 the reloaded list, so
                        // later searches run over the new items.
                        ClearTextButtonCommand.Execute(false);
                        SearchContext1.SetSourceData(keyListItems);

                        keyListItemType = KeyListItemType.None;

                        // The bounds check stops an unmatched index from selecting past the end.
                        // Writing the field selectedVerticalItem skips the SelectedVerticalItem
                        // setter that the partial branch uses.
                        if (verticalItems.Count > 0)
                        {
                            if (newLockchartSelectedIndex < verticalItems.Count)
                            {
                                if (!ca8ae8f992099fc95e25be48ffd07cba8)
                                {
                                    selectedVerticalItem = verticalItems[newLockchartSelectedIndex];
                                }                                   
                            }
                        }
                   
                        Changed(() => LockchartTopFixed);
                    }
                }
                else
                {
                    // Same as the vertical rebuild but on horizontalItems, and it notifies
                    // LockchartEdgeLocksbitter instead of LockchartTopFixed.
                    ObservableCollection<KeyListItemAdapter> collection = new ObservableCollection<KeyListItemAdapter>(horizontalItems.OfType<KeyListItemAdapter>());

                    if (message.ElectronicKey != null && (!ca8ae8f992099fc95e25be48ffd07cba8 ||
                       (ca8ae8f992099fc95e25be48ffd07cba8 && collection.ToList().Find(item => item.ID.ID == message.ElectronicKey.ID &&
                                                                         item.ID.ItemType == message.ElectronicKey.ItemType) == null)))
                    {
                        horizontalItems.Clear();

                        for (int i = 0; i < keyListItems.Count; i++)
                        {
                            horizontalItems.Add(keyListItems[i]);

                            if (keyListItems[i].ID.ID == message.IndexToSelect)
                            {
                                if (keyListItems[i].ID.ItemType == message.KeyListItemType)
                                {
                                    newLockchartSelectedIndex = i;
                                }
                            }
                        }

                        Changed(() => LockchartEdgeLocksbitter);
                        isKeyListRefreshing = false;

                        ClearTextButtonCommand.Execute(false);
                        SearchContext1.SetSourceData(keyListItems);

                        keyListItemType = KeyListItemType.None;

                        if (horizontalItems.Count > 0)
                        {
                            if (newLockchartSelectedIndex < horizontalItems.Count)
                            {
                                if (!ca8ae8f992099fc95e25be48ffd07cba8)
                                {
                                    selectedHorizontalItem = horizontalItems[newLockchartSelectedIndex];
                                }
                            }
                        }

                        Changed(() => LockchartEdgeLocksbitter);
                    }
                }

                // Clears the flag even when the rebuild condition was false and no row changed.
                isKeyListRefreshing = false;
            }
            #endregion

            LogManager.LogTechnical("Method End: (ViewModelFragmentLockchart/RefreshLockchartList)");

            // The search is reset after every refresh that got past the early return.
            OnResetSearch(new ResetSearchEventArgs<KeyListItemAdapter>());
        }
        /// <summary>
        /// Saves a new key scanned into the lockchart
        /// </summary>
        /// <param name="message"></param>
        private void KeyScannedLockchart(KeyScannedLockchartMessage message)
        {
            LogManager.LogTechnical("Method: (ViewModelFragmentLockchart/KeyScannedLockchart)");
            
            #region Search      
            // Saves ca8ae8f992099fc95e25be48ffd07cba8 and then clears it, so the search runs with
            // it false and the saved value later decides whether to blink.
            bool temporalBoolean = ca8ae8f992099fc95e25be48ffd07cba8;

            ca8ae8f992099fc95e25be48ffd07cba8 = false;

            // SearchScannedKey returns a bool, and the key is marked as being edited only when it
            // is true.
            var result = KeyListLockchartService.SearchScannedKey(message.ElectronicKey);
            #endregion

            // When c459640cac716fc3a0b59b6a6a7c8b1d4 is set, the key selection index goes back to
            // the first row.
            if (c459640cac716fc3a0b59b6a6a7c8b1d4)
            {
                keyIndexToSelect = 0;
            }

            if (result)
            {
                ProgramContext.Current.Lockchart.KeyBeingEdited = message.ElectronicKey;

                // Dynamic keys keep their pending marker: DynamicKeyPending becomes
                // CurrentDynamicKeyPending, and any other status becomes CurrentKey. Non-dynamic
                // keys always become CurrentKey.
                if (message.ElectronicKey.DeviceType == KeyDeviceType.DynamicKey)
                {
                    #region Udpate Lockchart Item State               
                    if (message.ElectronicKey.JobElementStatus == JobElementStatus.DynamicKeyPending)
                    {
                        ProgramContext.Current.Lockchart.KeyBeingEdited.JobElementStatus = JobElementStatus.CurrentDynamicKeyPending;
                    }
                    else
                    {
                        ProgramContext.Current.Lockchart.KeyBeingEdited.JobElementStatus = JobElementStatus.CurrentKey;
                    }

                    // Asks the lockchart to redraw with the key's new status.
                    MessageManager.Send<RefreshLockchartRequestMessage>(new RefreshLockchartRequestMessage());
                    #endregion

                    #region Blinking Rectangle          

                    // Blinks only if ca8ae8f992099fc95e25be48ffd07cba8 was set before the scan.
                    if(temporalBoolean)
                    {
                        BlinkingRectangle();
                    }

                    // Puts the lockchart into dynamic-key edit mode and notifies both save and
                    // cancel enablement so the buttons re-evaluate.
                    ProgramContext.Current.Lockchart.LockchartEditMode = LockchartEditMode.DynamicKeys;
                    EditModeKeys = true;

                    Changed(() => IsEnabledSave2);
                    Changed(() => IsEnabledCancel2);
                    #endregion
                }
                else
                {
                    ProgramContext.Current.Lockchart.KeyBeingEdited.JobElementStatus = JobElementStatus.CurrentKey;

                    MessageManager.Send<RefreshLockchartRequestMessage>(new RefreshLockchartRequestMessage());
                }

                MessageManager.Send<RefreshLockchartRequestMessage>(new RefreshLockchartRequestMessage());
            }

            LogManager.LogTechnical("Method End: (ViewModelFragmentLockchart/KeyScannedLockchart)");
        }        
      
        /// <summary>
        /// Sets BlinkingEditMode, starts blinkingTimer and notifies SelectedCylinderControl so the
        /// view re-reads the control in its blinking state.
        /// </summary>
        private void BlinkingRectangle()
        {
            BlinkingEditMode = true;
            blinkingTimer.Start();
            Changed(() => SelectedCylinderControl);
        }

        /// <summary>
        /// Each cylinder group handler puts cylinderListItems into Normal data mode first, applies
        /// the change through CylinderListLockchartService, then calls CylinderGroupRefresh with a
        /// new empty message.
        /// </summary>
        private void CylinderGroupCreated(CylinderGroupCreatedMessage message)
        {
            CylinderListLockchartService.SetDataMode(cylinderListItems, CylinderListDataMode.Normal);

            // The created group is wrapped in a list adapter before it is handed to the service.
            CylinderListItemCylinderGroupAdapter itemAdapter = new CylinderListItemCylinderGroupAdapter(message.CylinderGroup);

            CylinderListLockchartService.CreateCylinderGroup(itemAdapter);

            CylinderGroupRefresh(new RefreshCylinderListLockchartMessage());
        }

        private void CylinderGroupUpdated(CylinderGroupUpdatedMessage message)
        {
            CylinderListLockchartService.SetDataMode(cylinderListItems, CylinderListDataMode.Normal);

            // Update passes a new adapter built from the message's group, while delete below
            // passes the group itself.
            CylinderListLockchartService.UpdateCylinderGroup(new CylinderListItemCylinderGroupAdapter(message.CylinderGroup));

            CylinderGroupRefresh(new RefreshCylinderListLockchartMessage());
        }

        private void CylinderGroupDeleted(CylinderGroupDeletedMessage message)
        {
            CylinderListLockchartService.SetDataMode(cylinderListItems, CylinderListDataMode.Normal);

            // Removes the group through the service before the list is refreshed.
            CylinderListLockchartService.DeleteCylinderGroup(message.CylinderGroup);

            CylinderGroupRefresh(new RefreshCylinderListLockchartMessage());
        }

        #endregion
    }
}
