/*
 * Handles the user actions on mechanical keys: opening their views, creating one or many keys,
 * editing, deleting, changing status (broken, lost, returned), and listing or reporting the
 * cylinders a key can open. Each action fetches services from ServiceLocator.Current, writes
 * through them, and then broadcasts a message so other views refresh. Every key belongs to a key
 * line whose MechanicalKeyQty counter is adjusted by hand alongside each create, move or delete,
 * so the counter and the stored keys must be changed together. Several actions pass data to and
 * from dialogs through ParameterManager: a parameter is added before a view opens, and a result
 * parameter is read after it closes, with its absence meaning the user backed out. Cylinder access
 * is decided per key line, not per key, by reading the key line's access row and checking each
 * cylinder of the system against it.
 */
using ElvoTor.DataModel;
using ElvoTor.Utils.Lockchart;
using ElvoTor.Utils.Cylinders;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using ElvoTor.Actions.Interfaces;
using ElvoTor.Actions.Base;
using ElvoTor.Context;
using ElvoTor.Managers.Logs.LogBusinessDataModel;
using ElvoTor.Managers.MessageDialogs.Types;
using ElvoTor.Messages.KeyLines;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.Accesses;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Managers.Logs.Types;
using ElvoTor.Parameters.Reports;
using ElvoTor.UIModel.CylinderAccesses;
using ElvoTor.Types.Cylinders;
using ElvoTor.Parameters.KeyBrokenLost;
using ElvoTor.DataModel.SubModel.Accesses;
using ElvoTor.Managers.Logs.LogBusinessMessages.Keys;
using ElvoTor.Messages.Notifications;
using ElvoTor.Managers.Database.Interfaces;
using System.Transactions;
using ElvoTor.Messages.Lockchart;
using System.Collections.Generic;

namespace ElvoTor.Actions
{
    /// <summary>
    /// Groups the mechanical key actions behind IMechanicalKeyActions and uses the LogManager,
    /// ViewManager, ParameterManager, MessageManager, MessageDialogManager, LanguageManager,
    /// DatabaseManager and ReportManager members it reaches without declaring them. It keeps no
    /// state of its own between calls, so each method stands alone.
    /// </summary>
    public class MechanicalKeyActions : ActionsBase, IMechanicalKeyActions
    {
        #region Constructor

        public MechanicalKeyActions()
        {
        }
        #endregion

        #region Mechanical Key Context Menu

        public void ShowContextMenu()
        {
            LogManager.LogTechnical("MechanicalKeyActions.ShowContextMenu");
            // The dialog type and the string name are passed together; both must refer to the same
            // view.
            ViewManager.ShowViewDialog<Views.Keys.ViewContextMenuMechanicalKey>("ViewContextMenuMechanicalKey");
        }

        #endregion

        #region Mechanical Key Card

        public void ShowCard()
        {
            LogManager.LogTechnical("MechanicalKeyActions.ShowCard");
            ViewManager.ShowViewDialog<Views.Keys.ViewMechanicalKeyCard>("ViewMechanicalKeyCard");
        }

        #endregion

        #region Mechanical Key Event Logs Card

        /// <summary>
        /// Opens the event log dialog filtered to one key.
        /// </summary>
        public void ShowEventLogsCard(DataModel.MechanicalKey MechanicalKey)
        {
            // The parameter is added before the dialog is shown so the view can pick up which
            // key's events to list when it opens.
            ParameterManager.AddParameter(new Parameters.Events.ShowEventLogsParameter(MechanicalKey));
            LogManager.LogTechnical("MechaniccalKeyActions.ShowEventLogsCard");
            ViewManager.ShowViewDialog<Views.Events.ViewEventLogs>("ViewEventLogs");
        }
        #endregion

        #region Mechanical Key CRUD Operations

        /// <summary>
        /// Creates one manually entered key: looks up its key line, stamps the key as manual, in
        /// stock and in the current system, raises the key line count by one, assigns the next key
        /// ID from the system counters, stores the key and records a creation event. Success and
        /// failure are both reported to the user by dialog, and errors are logged rather than
        /// rethrown.
        /// </summary>
        public void CreateMechanicalKey(DataModel.MechanicalKey mechanicalKey)
        {
            LogManager.LogTechnical("MechanicalKeyActions.CreateMechanicalKey");

            try
            {
                LogManager.LogTechnical("KeyLineActions.ShowAddEditDialog");
                IKeyLinesService keyLineService = ServiceLocator.Current.GetService<IKeyLinesService>();
                // The key line is fetched with the key's incoming IDSystem, before that value is
                // overwritten with the current system's ID below.
                DataModel.KeyLine KLsearch = keyLineService.GetKeyLineByID(mechanicalKey.IDSystem, mechanicalKey.IDKeyLine);

                // The count update, ID allocation, key creation, counter update and creation event
                // all run inside the scope returned by DatabaseManager.GenerateTransactionScope.
                using (TransactionScope _scope = DatabaseManager.GenerateTransactionScope())
                { 
                    mechanicalKey.CreationMode = Types.Keys.KeyCreationMode.Manually;
                    mechanicalKey.IDSystem = ProgramContext.Current.System.CurrentSystem.ID;
                    mechanicalKey.Status = Types.Keys.KeyStatus.InStock;

                    LogManager.LogTechnical("KeyLineActions.CreateMechanicalKey");
                    LogManager.LogTechnical("Update KeyLine: " + KLsearch.ID + "; Nr.Of Keys Before: " + (KLsearch.MechanicalKeyQty + 1));
                    // Raises the key line's stored count by one for the new key, for example 4
                    // becomes 5, and persists it straight away.
                    KLsearch.MechanicalKeyQty += 1;
                    keyLineService.UpdateKeyLine(KLsearch);

                    LogManager.LogTechnical("System.GetNextIDMechanicalKey");
                    ISystemCountersService iSC = ServiceLocator.Current.GetService<ISystemCountersService>();
                    // The key takes its ID from the per-system counter, so any ID the caller put
                    // on the key is replaced.
                    int getNextIDMechanicalKey = iSC.GetNextIDMechanicalKey(mechanicalKey.IDSystem);
                    mechanicalKey.ID = getNextIDMechanicalKey;

                    LogManager.LogTechnical("Create MechanicalKey");
                    ServiceLocator.Current.GetService<IMechanicalKeysService>().CreateMechanicalKey(mechanicalKey);

                    LogManager.LogTechnical("Update All System Counters");
                    // Runs after the key is stored, so the counters are written once the new ID is
                    // in use.
                    iSC.UpdateSystemCounters();

                    ServiceLocator.Current.GetService<IEventActions>().GenerateMechanicalKeyImportCreationEvent(mechanicalKey,DateTime.Now,ProgramContext.Current.Authentication.AuthenticatedCKey);
                }

                LogManager.LogTechnical("Sent message to update KeyLineTreeView (MechanicalKeyCreatedMessage)");
                // The created message is sent only after the scope has been left, so listeners
                // such as the key line tree are notified once the database work is done.
                MessageManager.Send(new MechanicalKeyCreatedMessage(mechanicalKey));
                
                LogManager.LogBusiness(new LogBusinessCreateManuallyKeyMessage(
                    LogManager.GetCurrentUserInformation(),
                    ProgramContext.Current.System.CurrentSystem.SystemNumber,
                    "Mechanical key created manually.",
                    LogBusinessEntityType.MechanicalKey,
                    new LogBusinessMechanicalEntityIDInformation(
                        ProgramContext.Current.System.CurrentSystem.SystemNumber,
                        mechanicalKey.Name,
                        mechanicalKey.Marking)));

                MessageDialogManager.ShowInformation(LanguageManager["MSG_MECHANICAL_KEY_HAS_BEEN_SAVED"]);
            }
            catch (Exception exception)
            {
                LogManager.LogException(exception);

                LogManager.LogTechnical("Show Message MSG_MECHANICAL_KEY_HAS_NOT_BEEN_SAVED");
                MessageDialogManager.ShowError(LanguageManager["MSG_MECHANICAL_KEY_HAS_NOT_BEEN_SAVED"]);
            }
        }

        /// <summary>
        /// Saves edits to a key. Imported keys and manual keys that stay on the same key line are
        /// simply updated; a manual key that has moved to another key line also has both key line
        /// counts adjusted, its parent changed and the lockchart notified. Errors are logged and
        /// shown as an update failure.
        /// </summary>
        public void UpdateMechanicalKey(DataModel.MechanicalKey mechanicalKey)
        {
            try
            {
                // Imported keys skip the key line check, so a changed IDKeyLine on an imported key
                // is saved without touching any key line counts.
                if (mechanicalKey.CreationMode == Types.Keys.KeyCreationMode.Imported)
                {
                    ServiceLocator.Current.GetService<IMechanicalKeysService>().UpdateMechanicalKey(mechanicalKey);
                    MessageManager.Send(new MechanicalKeyUpdatedMessage(mechanicalKey));
                }
                else
                {
                    IMechanicalKeysService keysService = ServiceLocator.Current.GetService<IMechanicalKeysService>();
                    // True when the key is still under the key line it carries, which means no
                    // move took place and only the key itself is saved.
                    if (keysService.WasMechanicalAssignedToKeyLine(mechanicalKey.IDSystem, mechanicalKey.ID, mechanicalKey.IDKeyLine))
                    {
                        keysService.UpdateMechanicalKey(mechanicalKey);
                        MessageManager.Send(new MechanicalKeyUpdatedMessage(mechanicalKey));
                    }
                    else
                    {
                        
                        IKeyLinesService iKeyL = ServiceLocator.Current.GetService<IKeyLinesService>();
                        IDatabaseManager iDbMangr = ServiceLocator.Current.GetService<IDatabaseManager>();

                        keysService.UpdateMechanicalKey(mechanicalKey);

                        // The key line the key came from, found through the service; the target is
                        // the IDKeyLine now on the key.
                        int idKl = keysService.GetPreviousAssignedKeyLine(mechanicalKey);
                        DataModel.KeyLine KLsearch = iKeyL.GetKeyLineByID(mechanicalKey.IDSystem, idKl);
                        DataModel.KeyLine yearCodeKLsearch = iKeyL.GetKeyLineByID(mechanicalKey.IDSystem, mechanicalKey.IDKeyLine);

                        // One key leaves the old line and joins the new one: with counts 5 and 2,
                        // the old line drops to 4 and the new one rises to 3.
                        KLsearch.MechanicalKeyQty -= 1;
                        yearCodeKLsearch.MechanicalKeyQty += 1;

                        // Re-parents the key from the old key line ID to the new one before either
                        // key line is persisted.
                        keysService.ChangeParentKeyLine(mechanicalKey.IDSystem, mechanicalKey, KLsearch.ID, yearCodeKLsearch.ID);

                        iKeyL.UpdateKeyLine(KLsearch);
                        iKeyL.UpdateKeyLine(yearCodeKLsearch);

                        // The parameter names the old and new key line IDs and is added just
                        // before the lockchart message is processed, followed by the general
                        // updated message.
                        ParameterManager.AddParameter(new Parameters.Keys.MechanicalKeyChangedFromKeyLineParameter(KLsearch.ID, yearCodeKLsearch.ID));
                        MessageManager.Process(new MechanicalKeyUpdatedForLockchartMessage(mechanicalKey, KLsearch.ID, yearCodeKLsearch.ID));

                        MessageManager.Send(new MechanicalKeyUpdatedMessage(mechanicalKey));
                    }
                }
            }
            catch (Exception exception)
            {
                LogManager.LogException(exception);
                MessageDialogManager.ShowError(LanguageManager["MSG_KEY_UPDATED_FAILED"]);
            }
        }


        /// <summary>
        /// Starts bulk creation of keys on one key line behind a progress view and reports the
        /// outcome. The success message follows ShowProgressView, so it is shown only when that
        /// call returns without throwing.
        /// </summary>
        public void CreateMultipleMechanicalKey(int qtyMechKeys, int idKeyLine, string name, int initialPoint, int interval)
        {
            IProgressViewActions iProgressViewActions = ServiceLocator.Current.GetService<IProgressViewActions>();

            try
            {
                LogManager.LogTechnical("MechanicalKeyActions.ShowAddEditDialog");

                // The work runs through the delegate given to the progress view; the task ID ties
                // together this call and the progress calls made inside
                // CreateMultipleMechanicalKeyAsync.
                iProgressViewActions.ShowProgressView(
                    UIModel.ViewProgressTasks.ViewProgressTaskIDs.CreateMultipleMechanicalKeys,
                    LanguageManager["GENERIC_TEXT_SAVING"],
                    true,
                    LanguageManager["MSG_ASYNC_CREATING_MECHANICALKEYS"],
                    () =>
                    {
                        CreateMultipleMechanicalKeyAsync(qtyMechKeys, idKeyLine, name, initialPoint, interval);
                    },
                    true);

                LogManager.LogTechnical("MechanicalKeyActions.CreateMultipleMechanicalKey");
                MessageDialogManager.ShowInformation(LanguageManager["MSG_MECHANICAL_KEYS_HAVE_BEEN_SAVED"]);
            }
            catch (System.Reflection.TargetInvocationException targetException)
            {
                LogManager.LogException(targetException.InnerException);

                // A cancelled run surfaces as an OperationCanceledException inside the wrapper and
                // is reported as a cancellation rather than an error.
                if (targetException.InnerException is OperationCanceledException)
                {
                    LogManager.LogTechnical("Show Message - MSG_OPERATION_CANCELLED");
                    MessageDialogManager.ShowInformation(LanguageManager["MSG_OPERATION_CANCELLED"]);
                }
                else
                {
                    LogManager.LogTechnical("Show Message - MSG_MECHANICAL_KEY_HAS_NOT_BEEN_SAVED");
                    MessageDialogManager.ShowError(LanguageManager["MSG_MECHANICAL_KEY_HAS_NOT_BEEN_SAVED"]);
                }
            }
            catch (Exception exception)
            {
                LogManager.LogException(exception);
                LogManager.LogTechnical("Show Message - MSG_MECHANICAL_KEY_HAS_NOT_BEEN_SAVED");
                MessageDialogManager.ShowError(LanguageManager["MSG_MECHANICAL_KEY_HAS_NOT_BEEN_SAVED"]);
            }
        }


        /// <summary>
        /// Creates qtyMechKeys keys one by one on the key line idKeyLine, updating progress,
        /// checking for cancel before each key, and logging and recording an event for each. The
        /// key line count is raised once, by the full quantity, only after the loop succeeds; on
        /// failure or cancel the created keys are removed and the count is restored. Any error is
        /// handed back through ThrowProgressException.
        /// </summary>
        private void CreateMultipleMechanicalKeyAsync(int qtyMechKeys, int idKeyLine, string name, int initialPoint, int interval)
        {
            IProgressViewActions iProgressViewActions = ServiceLocator.Current.GetService<IProgressViewActions>();
            IMechanicalKeysService mechanakeyService = ServiceLocator.Current.GetService<IMechanicalKeysService>();
            LogManager.LogTechnical("Quantity of MechanicalKeys = " + qtyMechKeys);

            Messages.KeyLines.MultipleMechanicalKeyCreatedMessage multipleKeys = new MultipleMechanicalKeyCreatedMessage();
            LogManager.LogTechnical("KeyLineActions.ShowAddEditDialog");
            IKeyLinesService keyLineService = ServiceLocator.Current.GetService<IKeyLinesService>();
            // The key line is read up front with the current system's ID so its count can be
            // restored if the run fails.
            DataModel.KeyLine KLsearch = keyLineService.GetKeyLineByID(ProgramContext.Current.System.CurrentSystem.ID, idKeyLine);
            // Saved so both the cancel path and the catch block can put the in-memory count back.
            int previousQty = KLsearch.MechanicalKeyQty;
            IEventActions iEventService = ServiceLocator.Current.GetService<IEventActions>();

            try
            {

                ISystemCountersService iSC = ServiceLocator.Current.GetService<ISystemCountersService>();

                LogManager.LogTechnical("KeyLineActions CreateMechanicalKey");
                iProgressViewActions.SetProgressViewBarMode(
                    UIModel.ViewProgressTasks.ViewProgressTaskIDs.CreateMultipleMechanicalKeys,
                    true,
                    false);
                // Sets the bar range to 0 through qtyMechKeys before the loop begins.
                iProgressViewActions.SetProgressViewProgressBarData(
                    UIModel.ViewProgressTasks.ViewProgressTaskIDs.CreateMultipleMechanicalKeys,
                    0,
                    qtyMechKeys,
                    0);

                string progressAsyncText = LanguageManager["MSG_ASYNC_CREATING_MECHANICAL_KEY"];
                int mechPosition = initialPoint;
                // name must not be null, since Trim is called on it; a blank or whitespace name
                // leaves every created key without a name.
                bool isNameFilled = !string.IsNullOrEmpty(name.Trim());

                for (int iCounter = 0; iCounter < qtyMechKeys; iCounter++)
                {
                    // On cancel the keys created so far are removed and the list is cleared before
                    // CancelIfNeeded runs, so the catch block's cleanup then walks an empty list
                    // and does not remove them a second time.
                    if (iProgressViewActions.IsCancelRequested(UIModel.ViewProgressTasks.ViewProgressTaskIDs.CreateMultipleMechanicalKeys))
                    {
                        CleanAllCreatedMechanicalKey(multipleKeys.MechanicalKeys);
                        KLsearch.MechanicalKeyQty = previousQty;
                        multipleKeys.MechanicalKeys.Clear();
                    }
                    iProgressViewActions.CancelIfNeeded(UIModel.ViewProgressTasks.ViewProgressTaskIDs.CreateMultipleMechanicalKeys);

                    // The localized text takes the 1-based position and the total, for example 3
                    // and 10 for the third of ten keys.
                    string asyncText = string.Format(progressAsyncText, iCounter + 1, qtyMechKeys);

                    iProgressViewActions.SetProgressViewTextAndProgressBarData(
                        UIModel.ViewProgressTasks.ViewProgressTaskIDs.CreateMultipleMechanicalKeys,
                        asyncText,
                        0,
                        qtyMechKeys,
                        iCounter + 1);

                    LogManager.LogTechnical("Create MechanicalKey number " + (iCounter + 1) + " of " + qtyMechKeys.ToString());
                    DataModel.MechanicalKey multipleMechanicalKey = new DataModel.MechanicalKey();

                    multipleMechanicalKey.CreationMode = Types.Keys.KeyCreationMode.Manually; 
                    multipleMechanicalKey.IDSystem = ProgramContext.Current.System.CurrentSystem.ID;
                    // Each key takes a fresh ID from the system counter; the counters are only
                    // written back by UpdateSystemCounters after the whole loop.
                    multipleMechanicalKey.ID = iSC.GetNextIDMechanicalKey(multipleMechanicalKey.IDSystem);
                    multipleMechanicalKey.IDKeyLine = idKeyLine;
                    multipleMechanicalKey.Status = Types.Keys.KeyStatus.InStock;

                    // Names follow name_position, with position starting at initialPoint and
                    // stepping by interval: name "Door", start 10, step 5 and three keys give
                    // Door_10, Door_15 and Door_20.
                    if (isNameFilled)
                    {
                        multipleMechanicalKey.Name = name + "_" + mechPosition;
                    }

                    // The position advances even when no name is set, so it always tracks the loop
                    // count.
                    mechPosition += interval;

                    LogManager.LogTechnical("Create MechanicalKey");
                    mechanakeyService.CreateMechanicalKey(multipleMechanicalKey);
                    // The list doubles as the payload of the final created message and as the
                    // record of what to remove if the run fails.
                    multipleKeys.MechanicalKeys.Add(multipleMechanicalKey);

                    LogManager.LogBusiness(new LogBusinessCreateManuallyKeyMessage(
                    LogManager.GetCurrentUserInformation(),
                    ProgramContext.Current.System.CurrentSystem.SystemNumber,
                    "Mechanical key created manually.", 
                    LogBusinessEntityType.MechanicalKey,
                    new LogBusinessMechanicalEntityIDInformation(
                    ProgramContext.Current.System.CurrentSystem.SystemNumber,
                    multipleMechanicalKey.Name,
                    multipleMechanicalKey.Marking)));

                    iEventService.GenerateMechanicalKeyImportCreationEvent(multipleMechanicalKey, System.DateTime.Now, ProgramContext.Current.Authentication.AuthenticatedCKey);
                }

                // One update covers the whole batch, for example a count of 4 with 10 new keys
                // becomes 14.
                KLsearch.MechanicalKeyQty += qtyMechKeys;

                LogManager.LogTechnical("KeyLineActions.CreateMechanicalKey");
                keyLineService.UpdateKeyLine(KLsearch);

                LogManager.LogTechnical("Update All System Counters");
                iSC.UpdateSystemCounters();

                // Listeners get every created key in one message, and only after the key line and
                // counters have been saved.
                MessageManager.Send(multipleKeys);

                iProgressViewActions.CloseViewProgress(UIModel.ViewProgressTasks.ViewProgressTaskIDs.CreateMultipleMechanicalKeys);
            }
            catch (Exception exception)
            {
                // Only the in-memory key line is reset here; the stored key line is written only
                // after the loop, so a failure inside the loop leaves it untouched.
                KLsearch.MechanicalKeyQty = previousQty;
                CleanAllCreatedMechanicalKey(multipleKeys.MechanicalKeys);
                // Passes the error to the progress view, which lets CreateMultipleMechanicalKey
                // see it through its catch blocks.
                iProgressViewActions.ThrowProgressException(UIModel.ViewProgressTasks.ViewProgressTaskIDs.CreateMultipleMechanicalKeys, exception);
            }
        }
        /// <summary>
        /// Removes each listed key through RemoveMechanicalKeyFromMemory; the count is read once,
        /// so the list must not change while this runs.
        /// </summary>
        private void CleanAllCreatedMechanicalKey(List<DataModel.MechanicalKey> mechanicalKeyList)
        {
            IMechanicalKeysService iMKService = ServiceLocator.Current.GetService<IMechanicalKeysService>();
            for (int i = 0, endValue = mechanicalKeyList.Count; i < endValue; i++)
            {
                iMKService.RemoveMechanicalKeyFromMemory(mechanicalKeyList[i]);
            }
        }

        /// <summary>
        /// Deletes a key after a Yes/No confirmation: lowers its key line count, deletes the key,
        /// clears any related overdue notification, sends the deleted message, removes the key's
        /// creation event and status changes and writes a business log entry. Answering No, or
        /// closing the dialog, leaves everything unchanged.
        /// </summary>
        public void DeleteMechanicalKey(ElvoTor.DataModel.Lists.KeyList.KeyListItemMechanicalKeyAdapter mechanicalKey)
        {
            LogManager.LogTechnical("MechanicalKeyActions.DeleteMechanicalKey");

            // Any answer other than Yes, including closing the dialog, aborts the delete.
            if (MessageDialogManager.ShowQuestion_No_Yes(LanguageManager["MSG_CONFIRM_DELETE_MECHANICALKEY"]) != MessageDialogButtonType.Yes)
            {
                return;
            }

            try
            {
                LogManager.LogTechnical("KeyLineActions.ShowAddEditDialog");
                IKeyLinesService keyLineService = ServiceLocator.Current.GetService<IKeyLinesService>();
                DataModel.KeyLine KLsearch = keyLineService.GetKeyLineByID(mechanicalKey.IDSystem, mechanicalKey.UnderlyingMechanicalKey.IDKeyLine);


                LogManager.LogTechnical("KeyLineActions.CreateMechanicalKey");
                // The key line count drops by one before the key itself is deleted, for example
                // from 5 to 4.
                KLsearch.MechanicalKeyQty -= 1;
                keyLineService.UpdateKeyLine(KLsearch);
                
                LogManager.LogTechnical("Delete MechanicalKey");
                ServiceLocator.Current.GetService<IMechanicalKeysService>().DeleteMechanicalKey(mechanicalKey.UnderlyingMechanicalKey);
                IOverdueKeysNotificationsActions overdueKeysNotificationsActions = ServiceLocator.Current.GetService<IOverdueKeysNotificationsActions>();
                // Only when the overdue check reports the key had a notification is the deletion
                // message processed, so the notification views refresh only when needed.
                if (overdueKeysNotificationsActions.CheckForDeletedMechanicalKey(mechanicalKey.UnderlyingMechanicalKey))
                    MessageManager.Process(new OverdueKeyNotificationDeletedMessage());
                MessageManager.Send(new MechanicalKeyDeletedMessage(mechanicalKey));

                LogManager.LogTechnical("Delete Imported Event");
                IEventActions eventActions = ServiceLocator.Current.GetService<IEventActions>();
                // The key's creation event and status change history are removed after the deleted
                // message is sent.
                eventActions.DeleteMechanicalKeyImportCreationEvent(mechanicalKey.UnderlyingMechanicalKey);
                eventActions.DeleteMechanicalKeyStatusChanges(mechanicalKey.UnderlyingMechanicalKey);

                LogManager.LogBusiness(new LogBusinessDeleteManuallyKeyMessage(
                    LogManager.GetCurrentUserInformation(),
                    ProgramContext.Current.System.CurrentSystem.SystemNumber,
                    "Mechanical key deleted manually.",
                    LogBusinessEntityType.MechanicalKey,
                    new LogBusinessMechanicalEntityIDInformation(
                        ProgramContext.Current.System.CurrentSystem.SystemNumber,
                        mechanicalKey.Name,
                        mechanicalKey.Marking)));

                MessageDialogManager.ShowInformation(LanguageManager["MSG_MECHANICAL_KEY_HAS_BEEN_DELETED"]);
            }
            catch (Exception exception)
            {
                LogManager.LogException(exception);

                LogManager.LogTechnical("Show Message MSG_MECHANICAL_KEY_HAS_NOT_BEEN_DELETED");
                MessageDialogManager.ShowError(LanguageManager["MSG_MECHANICAL_KEY_HAS_NOT_BEEN_DELETED"]);
            }
        }
        #endregion

        /// <summary>
        /// Lists the cylinders of the key's system that the key can open, with the side through
        /// which it opens each one. Access is read from the row of the key's key line, so every key
        /// on the same key line gets the same list. On any error the user sees a task error and the
        /// items gathered so far are returned, so the result is never null.
        /// </summary>
        public ObservableCollection<CylinderAccessItem> GetCylinderAccesses(DataModel.MechanicalKey mechanicalKey)
        {
            ICylindersService iCylinders = ServiceLocator.Current.GetService<ICylindersService>();
            IAccessesService iAccesses = ServiceLocator.Current.GetService<IAccessesService>();
            LockchartAccessesUtils lockchartAccessesUtils = new LockchartAccessesUtils();
            ObservableCollection<CylinderAccessItem> cylinderAccessItems = new ObservableCollection<CylinderAccessItem>();
            try
            {
                // Accesses are fetched by key line, not by key.
                Accesses classAccesses = iAccesses.GetAccessesByID(mechanicalKey.IDSystem, Types.Accesses.AccessesKeyType.KeyLine, mechanicalKey.IDKeyLine);
                ObservableCollection<DataModel.Cylinder> cylindersSorted = iCylinders.GetCylindersBySystem(mechanicalKey.IDSystem);

                for (int cylinderPosition = cylindersSorted.Count, i = 0; i < cylinderPosition; i++)
                {
                    DataModel.Cylinder cylinder = cylindersSorted[i];
                    int accessesIndex = cylinder.AccessesIndex;
                    // Each cylinder points at its own position in the key line's access row
                    // through AccessesIndex.
                    AccessTypes accessType = classAccesses.GetAccess(accessesIndex);

                    // Cylinders with no access entry are skipped without asking whether the key
                    // can open them.
                    if (accessType.IsEmpty() == false)
                    {
                        CanKeyOpenCylinderType canOpen = lockchartAccessesUtils.CanMechanicalKeyOpenCylinder(cylinder, accessType);
                        CylinderSide cylinderSide = CylinderSide.None;
                        // A plain Yes maps to no particular side, while Both, ASide and BSide
                        // carry over; any other value keeps None.
                        switch (canOpen)
                        {
                            case CanKeyOpenCylinderType.Yes:
                                cylinderSide = CylinderSide.None;
                                break;

                            case CanKeyOpenCylinderType.Both:
                                cylinderSide = CylinderSide.Both;
                                break;

                            case CanKeyOpenCylinderType.ASide:
                                cylinderSide = CylinderSide.ASide;
                                break;

                            case CanKeyOpenCylinderType.BSide:
                                cylinderSide = CylinderSide.BSide;
                                break;

                            default:
                                break;
                        }
                        // Every result other than No is added, so a Yes cylinder is listed with
                        // side None.
                        if (canOpen != CanKeyOpenCylinderType.No)
                        {
                            cylinderAccessItems.Add(new CylinderAccessItem(cylinder, cylinderSide));
                        }
                    }
                }

                return cylinderAccessItems;
            }
            catch (Exception exception)
            {
                MessageDialogManager.ShowError(LanguageManager["MSG_TASK_ERROR"]);
                LogManager.LogException(exception);
                return cylinderAccessItems;
            }
        }

        /// <summary>
        /// Marks a key as broken after confirmation and a notes dialog. A key that is handed out is
        /// first handed in automatically, then the status change is recorded with the notes, the
        /// key is saved as Broken, a status change event is written and listeners are told of the
        /// update. Backing out of either dialog leaves the key unchanged.
        /// </summary>
        public void MarkKeyAsBroken(DataModel.MechanicalKey mechanicalKey)
        {
            try
            {
                LogManager.LogTechnical("End : Mechanical Key Marked for the Looser");
                if (MessageDialogManager.ShowQuestion_No_Yes(LanguageManager["MSG_CONFIRM_MARKED_BROKEN_MECHANICALKEY"]) != MessageDialogButtonType.Yes)
                {
                    return;
                }

                Views.KeyBrokenLost.ViewBrokenLostNotes viewBrokenLostNotes = ViewManager.ShowViewDialog<Views.KeyBrokenLost.ViewBrokenLostNotes>("ViewBrokenLostNotes");
                // The notes parameter exists only when the user confirmed the notes dialog;
                // without it the action stops before any change.
                if (!ParameterManager.ExistsParameter<BrokenLostNotesParameter>())
                    return;
                BrokenLostNotesParameter BrokenLostNotesParameter = ParameterManager.GetParameter<BrokenLostNotesParameter>();

                // Only a handed-out key goes through hand-in first, using an automatic hand-in
                // tied to its current hand-out.
                if (mechanicalKey.Status == Types.Keys.KeyStatus.HandedOut)
                {
                    bool result = ServiceLocator.Current.GetService<Interfaces.IHandInActions>().HandInMechanicalKey(GenerateHandInForMarkAsBroken(mechanicalKey), true);
                }

                // The status change is recorded before the key's own Status is set and saved.
                ServiceLocator.Current.GetService<Interfaces.IStatusChangedActions>().AddStatusChange(mechanicalKey, DateTime.Now, Types.Keys.KeyStatus.Broken, BrokenLostNotesParameter.Notes);
                mechanicalKey.Status = Types.Keys.KeyStatus.Broken;
                ServiceLocator.Current.GetService<IMechanicalKeysService>().UpdateMechanicalKey(mechanicalKey);
                ServiceLocator.Current.GetService<IEventActions>().GenerateMechanicalKeyStatusChangeEvent(mechanicalKey, DateTime.Now, ProgramContext.Current.Authentication.AuthenticatedCKey, BrokenLostNotesParameter.Notes);
                MessageDialogManager.ShowInformation(LanguageManager["MSG_KEY_HAS_BEEN_MARKED_BROKEN"]);
                MessageManager.Send(new MechanicalKeyUpdatedMessage(mechanicalKey));
            }
            catch (Exception exception)
            {
                LogManager.LogException(exception);
                MessageDialogManager.ShowInformation(LanguageManager["MSG_TASK_ERROR"]);
            }
        }

        /// <summary>
        /// Marks a key as lost using the same confirm, notes, record, save, event and message steps
        /// as broken, but without handing the key in. message replaces the default confirmation
        /// text; null or empty uses the localized default.
        /// </summary>
        public void MarkKeyAsLost(DataModel.MechanicalKey mechanicalKey, string message = null)
        {
            try
            {
                LogManager.LogTechnical("End : Mechanical Key Marked for the Loser");
                if (string.IsNullOrEmpty(message))
                    message = LanguageManager["MSG_CONFIRM_MARKED_LOST_MECHANICALKEY"];
                if (MessageDialogManager.ShowQuestion_No_Yes(message) != MessageDialogButtonType.Yes)
                {
                    return;
                }
                Views.KeyBrokenLost.ViewBrokenLostNotes viewBrokenLostNotes = ViewManager.ShowViewDialog<Views.KeyBrokenLost.ViewBrokenLostNotes>("ViewBrokenLostNotes");
                if (!ParameterManager.ExistsParameter<BrokenLostNotesParameter>())
                    return;
                BrokenLostNotesParameter BrokenLostNotesParameter = ParameterManager.GetParameter<BrokenLostNotesParameter>();
                // The status change record and the event both carry the notes the user entered.
                ServiceLocator.Current.GetService<Interfaces.IStatusChangedActions>().AddStatusChange(mechanicalKey, DateTime.Now, Types.Keys.KeyStatus.Lost, BrokenLostNotesParameter.Notes);
                mechanicalKey.Status = Types.Keys.KeyStatus.Lost;
                ServiceLocator.Current.GetService<IMechanicalKeysService>().UpdateMechanicalKey(mechanicalKey);
                ServiceLocator.Current.GetService<IEventActions>().GenerateMechanicalKeyStatusChangeEvent(mechanicalKey, DateTime.Now, ProgramContext.Current.Authentication.AuthenticatedCKey, BrokenLostNotesParameter.Notes);
                MessageDialogManager.ShowInformation(LanguageManager["MSG_KEY_HAS_BEEN_MARKED_LOST"]);
                MessageManager.Send(new MechanicalKeyUpdatedMessage(mechanicalKey));
            }
            catch (Exception exception)
            {
                LogManager.LogException(exception);
                MessageDialogManager.ShowInformation(LanguageManager["MSG_TASK_ERROR"]);
            }
        }

        /// <summary>
        /// Returns a key to the system with a new status, InStock by default. When the key has a
        /// holder, an options dialog first lets the user pick the status; then a notes dialog
        /// follows, and the change is recorded, saved, logged as an event and broadcast. Backing
        /// out of either dialog stops the action with no change.
        /// </summary>
        public void ReturnToSystem(DataModel.MechanicalKey mechanicalKey)
        {
            try
            {
                LogManager.LogTechnical("Entering in: ReturnToSystem");
                if (MessageDialogManager.ShowQuestion_No_Yes(LanguageManager["MSG_CONFIRM_RETURNED_MECHANICALKEY"]) != MessageDialogButtonType.Yes)
                {
                    return;
                }
                Types.Keys.KeyStatus newStatus = Types.Keys.KeyStatus.InStock;
                Types.Keys.KeyStatus statusBeforeReturn = mechanicalKey.Status; 
                DataModel.Person keyHolder = mechanicalKey.KeyHolder;

                // A key with no holder skips the options dialog and always goes back as InStock.
                if (keyHolder != null)
                {
                    ParameterManager.AddParameter(new SetupReturnToSystemOptionsParameter(mechanicalKey));
                    Views.KeyBrokenLost.ViewReturnToSystemOptions viewReturnToSystemOptions = ViewManager.ShowViewDialog<Views.KeyBrokenLost.ViewReturnToSystemOptions>("ViewReturnToSystemOptions");
                    if (!ParameterManager.ExistsParameter<ReturnToSystemOptionsParameter>())
                        return;
                    ReturnToSystemOptionsParameter BrokenLostNotesParameter = ParameterManager.GetParameter<ReturnToSystemOptionsParameter>();
                    // The dialog's chosen status is cast straight to KeyStatus, so it must hold a
                    // valid KeyStatus value.
                    newStatus = (Types.Keys.KeyStatus)BrokenLostNotesParameter.KeyStatus;
                }

                Views.KeyBrokenLost.ViewBrokenLostNotes viewBrokenLostNotes = ViewManager.ShowViewDialog<Views.KeyBrokenLost.ViewBrokenLostNotes>("ViewBrokenLostNotes");
                if (!ParameterManager.ExistsParameter<BrokenLostNotesParameter>())
                    return;
                BrokenLostNotesParameter returnedKeyParameter = ParameterManager.GetParameter<BrokenLostNotesParameter>();

                ServiceLocator.Current.GetService<Interfaces.IStatusChangedActions>().AddStatusChange(mechanicalKey, DateTime.Now, newStatus, returnedKeyParameter.Notes);
                mechanicalKey.Status = newStatus;

                ServiceLocator.Current.GetService<IMechanicalKeysService>().UpdateMechanicalKey(mechanicalKey);
                ServiceLocator.Current.GetService<IEventActions>().GenerateMechanicalKeyStatusChangeEvent(mechanicalKey, DateTime.Now, ProgramContext.Current.Authentication.AuthenticatedCKey, returnedKeyParameter.Notes);
                MessageDialogManager.ShowInformation(LanguageManager["MSG_KEY_HAS_BEEN_MARKED_RETURNED"]);

                MessageManager.Send(new MechanicalKeyUpdatedMessage(mechanicalKey));
            }
            catch (Exception exception)
            {
                LogManager.LogException(exception);
                MessageDialogManager.ShowInformation(LanguageManager["MSG_TASK_ERROR"]);
            }
        }

        /// <summary>
        /// Asks for report options, then builds the access cylinder list report for the key.
        /// Closing the options dialog without a result produces no report.
        /// </summary>
        public void ShowMechanicalKeyAccessCylinderListReport(DataModel.MechanicalKey mechanicalKey)
        {
            ParameterManager.AddParameter(new SetupReportOptionsParameter(mechanicalKey));
            ViewManager.ShowViewDialog<Views.Reports.ViewSelectReportOptions>("ViewSelectReportOptions");
            if (!ParameterManager.ExistsParameter<ReportOptionsParameter>())
                return;
            ReportOptionsParameter reportOptionsParameter = ParameterManager.GetParameter<ReportOptionsParameter>();
            // The side check boxes from the dialog filter which cylinders appear in the report.
            ReportManager.GenerateMechanicalKeyAccessCylinderListReport(GetCylinderAccessesForReports(mechanicalKey, reportOptionsParameter.ASideChecked, reportOptionsParameter.BSideChecked), mechanicalKey);
        }

        /// <summary>
        /// Works like GetCylinderAccesses but lets the caller choose the A and B sides through
        /// aSide and bSide, which go to the report version of the open check. On error it shows a
        /// task error and returns the items gathered so far.
        /// </summary>
        public ObservableCollection<CylinderAccessItem> GetCylinderAccessesForReports(DataModel.MechanicalKey mechanicalKey, bool aSide, bool bSide)
        {
            ICylindersService iCylinders = ServiceLocator.Current.GetService<ICylindersService>();
            IAccessesService iAccesses = ServiceLocator.Current.GetService<IAccessesService>();
            LockchartAccessesUtils lockchartAccessesUtils = new LockchartAccessesUtils();
            ObservableCollection<CylinderAccessItem> cylinderAccessItems = new ObservableCollection<CylinderAccessItem>();
            try
            {
                Accesses classAccesses = iAccesses.GetAccessesByID(mechanicalKey.IDSystem, Types.Accesses.AccessesKeyType.KeyLine, mechanicalKey.IDKeyLine);
                ObservableCollection<DataModel.Cylinder> cylindersSorted = iCylinders.GetCylindersBySystem(mechanicalKey.IDSystem);

                for (int cylinderPosition = cylindersSorted.Count, i = 0; i < cylinderPosition; i++)
                {
                    DataModel.Cylinder cylinder = cylindersSorted[i];
                    int accessesIndex = cylinder.AccessesIndex;
                    AccessTypes accessType = classAccesses.GetAccess(accessesIndex);

                    if (accessType.IsEmpty() == false)
                    {
                        // The side flags change only this check; the mapping to CylinderSide and
                        // the rule that only No is excluded match GetCylinderAccesses.
                        CanKeyOpenCylinderType canOpen = lockchartAccessesUtils.CanMechanicalKeyOpenCylinderForReports(cylinder, accessType, aSide, bSide);
                        CylinderSide cylinderSide = CylinderSide.None;
                        switch (canOpen)
                        {
                            case CanKeyOpenCylinderType.Yes:
                                cylinderSide = CylinderSide.None;
                                break;

                            case CanKeyOpenCylinderType.Both:
                                cylinderSide = CylinderSide.Both;
                                break;

                            case CanKeyOpenCylinderType.ASide:
                                cylinderSide = CylinderSide.ASide;
                                break;

                            case CanKeyOpenCylinderType.BSide:
                                cylinderSide = CylinderSide.BSide;
                                break;

                            default:
                                break;
                        }
                        if (canOpen != CanKeyOpenCylinderType.No)
                        {
                            cylinderAccessItems.Add(new CylinderAccessItem(cylinder, cylinderSide));
                        }
                    }
                }

                return cylinderAccessItems;
            }
            catch (Exception exception)
            {
                MessageDialogManager.ShowError(LanguageManager["MSG_TASK_ERROR"]);
                LogManager.LogException(exception);
                return cylinderAccessItems;
            }
        }

        #region Private Methods

        /// <summary>
        /// Builds the automatic hand-in used when a handed-out key is marked broken. It links to
        /// the key's current IDHandOut, is stamped with the current time and uses the localized
        /// auto hand-in text.
        /// </summary>
        private ElvoTor.DataModel.HandIn GenerateHandInForMarkAsBroken(ElvoTor.DataModel.MechanicalKey mechanicalKey)
        {
            ElvoTor.DataModel.HandIn handIn = new ElvoTor.DataModel.HandIn();
            handIn.IDSystem = mechanicalKey.IDSystem;
            handIn.CreationDateTime = System.DateTime.Now;
            handIn.IDHandOut = mechanicalKey.IDHandOut;
            handIn.HandInText = LanguageManager["GENERIC_TEXT_AUTO_HANDIN"];

            return handIn;
        }

        #endregion

    }
}
