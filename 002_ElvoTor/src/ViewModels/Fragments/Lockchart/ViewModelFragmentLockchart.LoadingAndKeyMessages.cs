using ElvoTor.DataModel.Lists.CylinderList;
using ElvoTor.DataModel.Lists.KeyList;
using ElvoTor.Types.Keys;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace ElvoTor.ViewModels.Fragments.Lockchart
{
    public partial class ViewModelFragmentLockchart : ViewModels.Bases.ViewModelSearchableLockchart
    <
        KeyListItemAdapter,
        CylinderListItemAdapter
    >
    {
        #region Methods

        #region Load methods

        /// <summary>
        /// Load list search.
        /// </summary>
        /// <param name="updateColumns">if set to <c>true</c> [update columns].</param>
        private Task LoadListSearch(bool updateColumns = false)
        {
            // Work runs on a thread pool thread, so the UI stays responsive while all chart data
            // is loaded and sorted. The caller gets the task back and can await the end of
            // LoadData. When the controller type is Default, each list is a sorted copy, with the
            // flag choosing the horizontal or vertical order. For any other type, every list is an
            // unsorted copy of listData in its current order. Four separate lists are built, so
            // the key sorter and the chart never share one list instance.
            Task loadTask = Task.Run(() =>
            {
                // Load lock chart data
                KeyListLockchartService.LoadAllData(this.listData);

                // Update data
                KeyListLockchartService.UpdateData(listData, searchValueMap, searchLocations);

                // Create lists data
                List<KeyListItemAdapter>
                    listDataHorizontal = ((LockchartController.Type != LockchartControllerType.Default) ?
                        listData.ToList() : KeyListLockchartService.GetSortedListCopy(listData, false)),
                    listDataVertical = ((LockchartController.Type != LockchartControllerType.Default) ?
                        listData.ToList() : KeyListLockchartService.GetSortedListCopy(listData, true)),
                    listDataHorizontalSorted = (LockchartController.Type != LockchartControllerType.Default) ?
                        listData.ToList() : KeyListLockchartService.GetSortedListCopy(listData, false),
                    listDataVerticalSorted = (LockchartController.Type != LockchartControllerType.Default) ?
                        listData.ToList() : KeyListLockchartService.GetSortedListCopy(listData, true);

                // The key sorter and the column services touch UI-bound state, so they are
                // marshalled to the dispatcher. Invoke blocks this worker until they finish.
                // Because of that, columns are already in place before LoadData fills the chart
                // below.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    // Set key sorter
                    LockchartController.KeySorter.LoadItems(listDataVerticalSorted);

                    // Update columns
                    if (updateColumns)
                    {
                        // Horizontal and vertical columns are rebuilt only on request, from the
                        // same lists that LoadData receives. This keeps the columns and the rows
                        // in step.
                        Common.Services.LockchartColumnsService.UpdateHorizontalColumns(listDataHorizontal, LockchartController.LockchartSettings);
                        Common.Services.LockchartColumnsService.UpdateVerticalColumns(listDataVertical, LockchartController.LockchartSettings);
                    }
                });

                // Load 2D list data
                LockchartController.LoadData(listDataHorizontal, listDataVertical);
            });
            // The task is returned unawaited. Exceptions thrown inside it show up only to a caller
            // that observes the task.
            return loadTask;
        }

        /// <summary>
        /// Load list data.
        /// </summary>
        /// <param name="updateColumns">if set to <c>true</c> [update columns].</param>
        private Task LoadListData(bool updateColumns = false)
        {
            // Same steps as LoadListSearch. The horizontal lists here use the default flag of
            // GetSortedListCopy, while LoadListSearch passes false explicitly.
            Task loadTask = Task.Run(() =>
            {
                // Load lock chart data
                KeyListLockchartService.LoadAllData(listData);

                // Update data
                KeyListLockchartService.UpdateData(listData, searchValueMap, searchLocations);

                // Create lists data
                List<KeyListItemAdapter>
                    listDataHorizontal = ((LockchartController.Type != LockchartControllerType.Default) ?
                        listData.ToList() : KeyListLockchartService.GetSortedListCopy(listData)),
                    listDataVertical = ((LockchartController.Type != LockchartControllerType.Default) ?
                        listData.ToList() : KeyListLockchartService.GetSortedListCopy(listData, true)),
                    listDataHorizontalSorted = (LockchartController.Type != LockchartControllerType.Default) ?
                        listData.ToList() : KeyListLockchartService.GetSortedListCopy(listData),
                    listDataVerticalSorted = (LockchartController.Type != LockchartControllerType.Default) ?
                        listData.ToList() : KeyListLockchartService.GetSortedListCopy(listData, true);
                
                // Runs on the dispatcher for the same reason as in LoadListSearch. It must finish
                // before LoadData is called on the worker thread.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    // Set key sorter
                    LockchartController.KeySorter.LoadItems(listDataVerticalSorted);

                    // Update columns
                    if (updateColumns)
                    {
                        // Columns are built from the same lists that are then passed to LoadData.
                        Common.Services.LockchartColumnsService.UpdateHorizontalColumns(listDataHorizontal, LockchartController.LockchartSettings);
                        Common.Services.LockchartColumnsService.UpdateVerticalColumns(listDataVertical, LockchartController.LockchartSettings);
                    }
                });

                // Load 2D list data
                LockchartController.LoadData(listDataHorizontal, listDataVertical);
            });
            return loadTask;
        }

        /// <summary>
        /// Updates the list data.
        /// </summary>
        /// <param name="keepHighlights">if set to <c>true</c> [keep highlights].</param>
        private void UpdateListData(bool keepHighlights)
        {
            // Invoke is synchronous, so callers such as the delete handlers wait here before
            // sending their own refresh message. The keepHighlights parameter is not read in this
            // method.
            Application.Current.Dispatcher.Invoke(() =>
            {
                // When the type is not Default, the chart is refreshed from the lists it already
                // holds rather than from listData. In that case only the UpdateData call reflects
                // new values.
                Tools.Helpers.MouseHelper.LoadScreenCursorBlockWithThread(() =>
                {
                    // Update data
                    KeyListLockchartService.UpdateData(listData, searchValueMap, searchLocations);

                    // Update 2D list
                    LockchartController.RefreshData( 
                        LockchartController.Type != LockchartControllerType.Default ? listDataHorizontal.OfType<KeyListItemAdapter>().ToList() : KeyListLockchartService.GetSortedListCopy(listData), 
                        LockchartController.Type != LockchartControllerType.Default ? listDataVertical.OfType<KeyListItemAdapter>().ToList() : KeyListLockchartService.GetSortedListCopy(listData, true));
                });
            });
        }
        #endregion Load methods

        #region Binding methods

        /// <summary>
        /// Bind list view to collection.
        /// </summary>
        private void BindListViewToCollection()
        {
            // Refresh lock chart list event bindings
            MessageManager.Subscribe<Messages.List.RefreshListLockchartMessage>(OnRefreshListLockchart);

            // Refresh lock chart list event bindings
            MessageManager.Subscribe<Messages.Columns.ColumnsChangedMessage>(OnColumnsChanged);

            // Wait for key scanned messages
            MessageManager.Subscribe<Messages.List.KeyScannedLockchartMessage>(OnKeyScannedLockchart);

            // Wait for lock chart refresh request messages
            MessageManager.Subscribe<Messages.Lockchart.RefreshLockchartRequestMessage>(OnRefreshLockchartRequest);

            // Wait for lock chart focus request messages
            MessageManager.Subscribe<Messages.Lockchart.FocusToLockchartRequestMessage>(OnFocusToLockchartRequest);

            // Module search messages
            MessageManager.Subscribe<Messages.List.RefreshCylinderListLockchartMessage>(OnRefreshCylinderListLockchart);

            // Key line messages
            MessageManager.Subscribe<Messages.KeyLines.KeyLineCreatedMessage>(OnKeyLineCreated);
            // Every subscription here has a matching Unsubscribe in UnbindListViewFromCollection.
            // Adding a handler in one place without the other leaves this view model receiving
            // messages after unbinding.
            MessageManager.Subscribe<Messages.KeyLines.KeyLineDeletedMessage>(OnKeyLineDeleted);
            MessageManager.Subscribe<Messages.KeyLines.KeyLineUpdatedMessage>(OnKeyLineUpdated);
            MessageManager.Subscribe<Messages.KeyLines.KeyGroupUpdatedMessage>(OnKeyGroupUpdated);
            MessageManager.Subscribe<Messages.KeyLines.ElectronicKeyUpdatedMessage>(OnElectronicKeyUpdated);
            MessageManager.Subscribe<Messages.KeyLines.MechanicalKeyDeletedMessage>(OnMechanicalKeyDeleted);
            MessageManager.Subscribe<Messages.KeyLines.MechanicalKeyCreatedMessage>(OnMechanicalKeyCreated);
            MessageManager.Subscribe<Messages.KeyLines.MechanicalKeyUpdatedMessage>(OnMechanicalKeyUpdated);
            MessageManager.Subscribe<Messages.Lockchart.MechanicalKeyUpdatedForLockchartMessage>(OnMechanicalKeyUpdatedForLockchart);
            MessageManager.Subscribe<Messages.KeyLines.MultipleMechanicalKeyCreatedMessage>(OnMultipleMechanicalKeyCreated);

            // Lock (cylinder) changes are routed to their own handlers.
            MessageManager.Subscribe<Messages.Cylinders.CylinderUpdatedMessage>(OnCylinderUpdated);
            MessageManager.Subscribe<Messages.Cylinders.CylinderCreatedMessage>(OnCylinderCreated);
            MessageManager.Subscribe<Messages.Cylinders.CylinderDeletedMessage>(OnCylinderDeleted);
            MessageManager.Subscribe<Messages.Cylinders.MultipleCylinderCreatedMessage>(OnMultipleCylinderCreated);

            // Lock group changes and window resizing also refresh the chart.
            MessageManager.Subscribe<Messages.CylinderGroups.CylinderGroupCreatedMessage>(OnCylinderGroupCreated);
            MessageManager.Subscribe<Messages.Lockchart.CylinderUpdatedForLockchartMessage>(OnCylinderUpdatedForLockchart);
            MessageManager.Subscribe<Messages.CylinderGroups.CylinderGroupDeletedMessage>(OnCylinderGroupDeleted);
            MessageManager.Subscribe<Messages.CylinderGroups.CylinderGroupUpdatedMessage>(OnCylinderGroupUpdated);
            MessageManager.Subscribe<Messages.Windows.MainWindowSizeChangedMessage>(OnMainWindowSizeChanged);

            // Key pad messages
            MessageManager.Subscribe<Messages.Lockchart.DynamicKeyJobElementStatusChangedMessage>(OnDynamicKeyJobElementStatusChanged);

            // Wait for scan pause requests
            MessageManager.Subscribe<Messages.Lockchart.PauseLockchartKeyDetectorRequestMessage>(OnPauseLockchartKeyDetectorRequest);

            // Wait for scan resume requests
            MessageManager.Subscribe<Messages.Lockchart.ResumeLockchartKeyDetectorRequestMessage>(OnResumeLockchartKeyDetectorRequest);

            // Wait for key detected messages
            MessageManager.Subscribe<Messages.Lockchart.KeyDetectedInKeyListMessage>(OnKeyDetectedInKeyList);

            // Wait for job notifications refresh requests
            MessageManager.Subscribe<Messages.Jobs.RefreshJobNotificationsMessage>(OnRefreshJobNotifications);

            // Wait for focus requests
            MessageManager.Subscribe<Messages.Lockchart.CylinderMovedInListMessage>(OnCylinderMovedInList);

            //Program key line.
            MessageManager.Subscribe<Messages.KeyLines.ProgrammingKeyMessage>(OnProgrammingKey);
        }

        /// <summary>
        /// Unbind list view from collection.
        /// </summary>
        private void UnbindListViewFromCollection()
        {
            // Refresh lock chart list event bindings
            MessageManager.Unsubscribe<Messages.List.RefreshListLockchartMessage>(OnRefreshListLockchart);

            // Refresh lock chart list event bindings
            MessageManager.Unsubscribe<Messages.Columns.ColumnsChangedMessage>(OnColumnsChanged);

            // Wait for key scanned messages
            MessageManager.Unsubscribe<Messages.List.KeyScannedLockchartMessage>(OnKeyScannedLockchart);

            // Wait for lock chart refresh request messages
            MessageManager.Unsubscribe<Messages.Lockchart.RefreshLockchartRequestMessage>(OnRefreshLockchartRequest);

            // Wait for lock chart focus request messages
            MessageManager.Unsubscribe<Messages.Lockchart.FocusToLockchartRequestMessage>(OnFocusToLockchartRequest);

            // Module search messages
            MessageManager.Unsubscribe<Messages.List.RefreshCylinderListLockchartMessage>(OnRefreshCylinderListLockchart);

            // Key line messages
            MessageManager.Unsubscribe<Messages.KeyLines.KeyLineCreatedMessage>(OnKeyLineCreated);
            // Must mirror BindListViewToCollection, with the same message types and the same
            // handler methods, so that each delegate is matched and removed.
            MessageManager.Unsubscribe<Messages.KeyLines.KeyLineDeletedMessage>(OnKeyLineDeleted);
            MessageManager.Unsubscribe<Messages.KeyLines.KeyLineUpdatedMessage>(OnKeyLineUpdated);
            MessageManager.Unsubscribe<Messages.KeyLines.KeyGroupUpdatedMessage>(OnKeyGroupUpdated);
            MessageManager.Unsubscribe<Messages.KeyLines.ElectronicKeyUpdatedMessage>(OnElectronicKeyUpdated);
            MessageManager.Unsubscribe<Messages.KeyLines.MechanicalKeyDeletedMessage>(OnMechanicalKeyDeleted);
            MessageManager.Unsubscribe<Messages.KeyLines.MechanicalKeyCreatedMessage>(OnMechanicalKeyCreated);
            MessageManager.Unsubscribe<Messages.KeyLines.MechanicalKeyUpdatedMessage>(OnMechanicalKeyUpdated);
            MessageManager.Unsubscribe<Messages.Lockchart.MechanicalKeyUpdatedForLockchartMessage>(OnMechanicalKeyUpdatedForLockchart);
            MessageManager.Unsubscribe<Messages.KeyLines.MultipleMechanicalKeyCreatedMessage>(OnMultipleMechanicalKeyCreated);

            // Lock handlers, removed in the same way as they were added.
            MessageManager.Unsubscribe<Messages.Cylinders.CylinderUpdatedMessage>(OnCylinderUpdated);
            MessageManager.Unsubscribe<Messages.Cylinders.CylinderCreatedMessage>(OnCylinderCreated);
            MessageManager.Unsubscribe<Messages.Cylinders.CylinderDeletedMessage>(OnCylinderDeleted);
            MessageManager.Unsubscribe<Messages.Cylinders.MultipleCylinderCreatedMessage>(OnMultipleCylinderCreated);

            // Lock group and window size handlers, mirroring the bind side.
            MessageManager.Unsubscribe<Messages.CylinderGroups.CylinderGroupCreatedMessage>(OnCylinderGroupCreated);
            MessageManager.Unsubscribe<Messages.Lockchart.CylinderUpdatedForLockchartMessage>(OnCylinderUpdatedForLockchart);
            MessageManager.Unsubscribe<Messages.CylinderGroups.CylinderGroupDeletedMessage>(OnCylinderGroupDeleted);
            MessageManager.Unsubscribe<Messages.CylinderGroups.CylinderGroupUpdatedMessage>(OnCylinderGroupUpdated);
            MessageManager.Unsubscribe<Messages.Windows.MainWindowSizeChangedMessage>(OnMainWindowSizeChanged);

            // Key pad messages
            MessageManager.Unsubscribe<Messages.Lockchart.DynamicKeyJobElementStatusChangedMessage>(OnDynamicKeyJobElementStatusChanged);

            // Wait for scan pause requests
            MessageManager.Unsubscribe<Messages.Lockchart.PauseLockchartKeyDetectorRequestMessage>(OnPauseLockchartKeyDetectorRequest);

            // Wait for scan resume requests
            MessageManager.Unsubscribe<Messages.Lockchart.ResumeLockchartKeyDetectorRequestMessage>(OnResumeLockchartKeyDetectorRequest);

            // Wait for key detected messages
            MessageManager.Unsubscribe<Messages.Lockchart.KeyDetectedInKeyListMessage>(OnKeyDetectedInKeyList);

            // Wait for job notifications refresh requests
            MessageManager.Unsubscribe<Messages.Jobs.RefreshJobNotificationsMessage>(OnRefreshJobNotifications);

            // Wait for focus requests
            MessageManager.Unsubscribe<Messages.Lockchart.CylinderMovedInListMessage>(OnCylinderMovedInList);

            //Program key line.
            MessageManager.Unsubscribe<Messages.KeyLines.ProgrammingKeyMessage>(OnProgrammingKey);
        }
        #endregion Binding methods

        #region Message handlers

        /// <summary>
        /// Handles key detector pause requests.
        /// </summary>
        /// <param name="message">The message.</param>
        private void OnPauseLockchartKeyDetectorRequest(Messages.Lockchart.PauseLockchartKeyDetectorRequestMessage message)
        {
            // Lets other screens pause key detection while they use the reader, for example during
            // programming.
            PauseKeyDetector();
        }

        /// <summary>
        /// Handles key detector resume requests.
        /// </summary>
        /// <param name="message">The message.</param>
        private void OnResumeLockchartKeyDetectorRequest(Messages.Lockchart.ResumeLockchartKeyDetectorRequestMessage message)
        {
            // Counterpart of the pause request. The detector stays paused until this message
            // arrives.
            ResumeKeyDetector();
        }

        /// <summary>
        /// Handles detected keys.
        /// </summary>
        /// <param name="message">The message.</param>
        private void OnKeyDetectedInKeyList(Messages.Lockchart.KeyDetectedInKeyListMessage message)
        {
            // A key detected in the key list is highlighted in the chart as well.
            HighlightKey(message.Key);
        }

        /// <summary>
        /// Handles created key lines.
        /// </summary>
        /// <param name="message">The message.</param>
        private void OnKeyLineCreated(Messages.KeyLines.KeyLineCreatedMessage message)
        {
            // Reset scan select flag
            notificationsMenuLastStatus = 0;

            // Refresh data mode
            KeyListLockchartService.SetDataMode(listData, KeyListDataMode.Normal);

            // Create key line
            KeyListLockchartService.CreateKeyLine(new KeyListItemKeyLineAdapter(message.KeyLine));

            // Refresh lock chart
            OnRefreshListLockchart(new Messages.List.RefreshListLockchartMessage());
        }

        /// <summary>
        /// Handles deleted key lines.
        /// </summary>
        /// <param name="message">The message.</param>
        private void OnKeyLineDeleted(Messages.KeyLines.KeyLineDeletedMessage message)
        {
            // Reset scan select flag
            notificationsMenuLastStatus = 0;

            // Refresh data mode
            KeyListLockchartService.SetDataMode(listData, KeyListDataMode.Normal);

            // Update entity
            KeyListLockchartService.DeleteKeyLine(message.KeyLine);

            // Refresh data
            UpdateListData(true);

            // Refresh lock chart
            OnRefreshListLockchart(new Messages.List.RefreshListLockchartMessage());
        }

        /// <summary>
        /// Handles updated key lines.
        /// </summary>
        /// <param name="message">The message.</param>
        private void OnKeyLineUpdated(Messages.KeyLines.KeyLineUpdatedMessage message)
        {
            // Reset scan select flag
            notificationsMenuLastStatus = 0;

            // Refresh data mode
            KeyListLockchartService.SetDataMode(listData, KeyListDataMode.Normal);

            // Get key line
            KeyListItemKeyLineAdapter keyLine = new KeyListItemKeyLineAdapter(message.KeyLine);

            // Update entity
            KeyListLockchartService.UpdateEntity(keyLine, KeyListItemType.KeyLine);

            // Refresh lock chart
            OnRefreshListLockchart(new Messages.List.RefreshListLockchartMessage(keyLine.ID.ID, KeyListItemType.KeyLine, false, null));
        }

        /// <summary>
        /// Handles created mechanical keys.
        /// </summary>
        /// <param name="message">The message.</param>
        private void OnMechanicalKeyCreated(Messages.KeyLines.MechanicalKeyCreatedMessage message)
        {
            // Reset scan select flag
            notificationsMenuLastStatus = 0;

            // Refresh data mode
            KeyListLockchartService.SetDataMode(listData, KeyListDataMode.Normal);

            // Create mechanical key
            KeyListLockchartService.CreateMechanicalKey(new KeyListItemMechanicalKeyAdapter(message.MechanicalKey));

            // Refresh lock chart
            OnRefreshListLockchart(new Messages.List.RefreshListLockchartMessage());
        }

        /// <summary>
        /// Handles deleted mechanical keys.
        /// </summary>
        /// <param name="message">The message.</param>
        private void OnMechanicalKeyDeleted(Messages.KeyLines.MechanicalKeyDeletedMessage message)
        {
            // Reset scan select flag
            notificationsMenuLastStatus = 0;

            // Refresh data mode
            KeyListLockchartService.SetDataMode(listData, KeyListDataMode.Normal);

            // Delete mechanical key
            KeyListLockchartService.DeleteMechanicalKey(message.MechanicalKey);

            // Refresh data
            UpdateListData(true);

            // Refresh lock chart
            OnRefreshListLockchart(new Messages.List.RefreshListLockchartMessage());
        }

        /// <summary>
        /// Handles updated mechanical keys.
        /// </summary>
        /// <param name="message">The message.</param>
        private void OnMechanicalKeyUpdated(Messages.KeyLines.MechanicalKeyUpdatedMessage message)
        {
            // Check changing key line flag
            if (channingKeyLine)
            {
                // The flag is set by OnMechanicalKeyUpdatedForLockchart, so the next
                // MechanicalKeyUpdatedMessage is swallowed once and the flag is cleared. That
                // message is assumed to be the one paired with the lockchart update. It would
                // otherwise refresh the chart a second time for the same change. If no such
                // message follows, the flag stays set and the next unrelated mechanical key update
                // is dropped.
                channingKeyLine = false;
                return;
            }

            // Reset scan select flag
            notificationsMenuLastStatus = 0;

            // Refresh data mode
            KeyListLockchartService.SetDataMode(listData, KeyListDataMode.Normal);

            // Update entity
            KeyListLockchartService.UpdateEntity(new KeyListItemMechanicalKeyAdapter(message.MechanicalKey), KeyListItemType.MechanicalKey);

            // Refresh lock chart
            OnRefreshListLockchart(new Messages.List.RefreshListLockchartMessage());

            // Refresh lockchart
            var itemModified = new KeyListItemMechanicalKeyAdapter(message.MechanicalKey);
            // Runs after the full chart refresh so the row for this key is redrawn from a fresh
            // adapter built from the message. This adapter is a separate object from the one
            // passed to UpdateEntity above.
            RefreshMechanicalKey(itemModified);
        }

        /// <summary>
        /// Handles mechanical keys updated for the lockchart.
        /// </summary>
        /// <param name="message">The message.</param>
        private void OnMechanicalKeyUpdatedForLockchart(Messages.Lockchart.MechanicalKeyUpdatedForLockchartMessage message)
        {
            // Set changing key line flag
            channingKeyLine = true;

            // Reset scan select flag
            notificationsMenuLastStatus = 0;

            // Refresh data mode
            KeyListLockchartService.SetDataMode(listData, KeyListDataMode.Normal);

            // Update entity
            KeyListLockchartService.UpdateEntity(new KeyListItemMechanicalKeyAdapter(message.MechanicalKey), KeyListItemType.MechanicalKey);

            // Update mechanical key from key line
            KeyListLockchartService.UpdateMechanicalKeyFromKeyLine(message.IDOldKeyLine, message.IDNewKeyLine);

            // Refresh lockchart
            OnRefreshListLockchart(new Messages.List.RefreshListLockchartMessage());
        }

        /// <summary>
        /// Handles multiple created mechanical keys.
        /// </summary>
        /// <param name="message">The message.</param>
        private void OnMultipleMechanicalKeyCreated(Messages.KeyLines.MultipleMechanicalKeyCreatedMessage message)
        {
            // Reset scan select flag
            notificationsMenuLastStatus = 0;

            // Refresh data mode
            KeyListLockchartService.SetDataMode(listData, KeyListDataMode.Normal);

            // Create mechanical key
            KeyListLockchartService.CreateMechanicalKey(new KeyListItemMechanicalKeyAdapter(message.MechanicalKeys[message.MechanicalKeys.Count - 1]));

            // Refresh lock chart
            OnRefreshListLockchart(new Messages.List.RefreshListLockchartMessage());
        }

        /// <summary>
        /// Handles key programming state changes.
        /// </summary>
        /// <param name="message">The message.</param>
        private void OnProgrammingKey(Messages.KeyLines.ProgrammingKeyMessage message)
        {
            //Update flag.
            programmingKey = message.ProgrammingKey;

            // Stores the current selection while programming is on, then reselects the same key by
            // ID when it turns off. The selected key is taken from the vertical list unless the
            // chart is flipped, and from the horizontal list when it is flipped. The cast assumes
            // the selected item is a KeyListItemAdapter. A mismatch throws instead of yielding
            // null. If no item was stored, the lookup compares IDs against null and the selection
            // becomes null.
            if (message.ProgrammingKey)
            {
                //Depending on the lockchart control type.
                if (!this.LockchartController.Flipped)
                {
                    //Check for vertical.
                    this.programmingKeyItem = (KeyListItemAdapter)this.SelectedVerticalItem;
                }
                else
                {
                    //Check for horizontal item.
                    this.programmingKeyItem = (KeyListItemAdapter)this.SelectedHorizontalItem;
                }

            }
            else
            {
                //Depending on the lockchart control type.
                if (!this.LockchartController.Flipped)
                {
                    //Check for vertical.
                    this.SelectedVerticalItem = this.listDataVertical
                        .OfType<KeyListItemAdapter>().ToList()
                        .Find(l => l.ID.ID == this.programmingKeyItem?.ID.ID);
                }
                else
                {
                    //Check for horizontal.
                    this.SelectedHorizontalItem = this.listDataHorizontal
                        .OfType<KeyListItemAdapter>().ToList()
                        .Find(l => l.ID.ID == this.programmingKeyItem?.ID.ID);
                }

            }
        }
        #endregion Message handlers
        #endregion Methods
    }
}
