/*
 * Handles lockchart operations: dialogs for list columns, job list and reports, writing a dynamic
 * key's access changes to the key and the database, and autofilling a rectangle of the chart. Much
 * of the coordination goes through ParameterManager. Dialogs leave result parameters that later
 * steps test for, and the dynamic-key worker signals success by adding
 * ChangesAppliedToDynamicKeyParameter rather than by returning a value. Applying a dynamic key
 * runs in this order: ApplyDynamicKeyAccessesChanges, then the thread function, which calls
 * GenerateDynamicKeyLOALList and CanUseDelta, sends CLIQAPI delta writes checked with
 * CalculateCrc, and ends with ApplyDynamicKeyAccessesChangesDatabase. Autofill checks each cell of
 * the selection and passes allowed changes to transition classes, collecting refused or incomplete
 * cells in one flag that is reported at the end.
 */
using ElvoTor.Utils.Cylinders;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Threading.Tasks;


using System.Transactions;

using ElvoTor.Actions.Base;

using ElvoTor.Context;

using ElvoTor.Types.Accesses;
using ElvoTor.Types.CKeys;
using ElvoTor.Types.Lockchart;
using ElvoTor.Types.Cylinders;
using ElvoTor.Types.Keys;
using ElvoTor.Types.Jobs;

using ElvoTor.Types.Authentication;
using ElvoTor.Types.Login;

using ElvoTor.UIModel;
using ElvoTor.UIModel.Columns;
using ElvoTor.UIModel.Lockchart;

using ElvoTor.DataModel;
using ElvoTor.DataModel.Lists;
using ElvoTor.DataModel.Lists.CylinderList;
using ElvoTor.DataModel.Lists.KeyList;
using ElvoTor.DataModel.SubModel.Accesses;

using ElvoTor.Messages.Columns;
using ElvoTor.Messages.Lockchart;

using ElvoTor.Parameters.Keys;
using ElvoTor.Parameters.Cylinders;
using ElvoTor.Parameters.Lockchart;

using ElvoTor.Resources.Application.Strings;

using ElvoTor.Utils;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.Keys;


using ElvoTor.CLIQApi.Interfaces;
using ElvoTor.CLIQApi.Types;
using ElvoTor.CLIQApi.Utils;
using ElvoTor.CLIQApi.Exceptions;

using ElvoTor.Services.Interfaces;
using System.Reflection;
using System.Windows.Media.Media3D;
using ElvoTor.Actions.Interfaces;
using ElvoTor.Views.Lockchart;
using ElvoTor.Views.Jobs;
using ElvoTor.Parameters.Authentication;
using System.IO.Compression;
using ElvoTor.Messages;
using ElvoTor.Utils.Lockchart;
using ElvoTor.Views;
using ElvoTor.Types.Events;
using ElvoTor.CLIQApi.Exceptions.Base;
using ElvoTor.Parameters;
using System.Windows.Input;

using ViewProgressTasks = ElvoTor.UIModel.ViewProgressTasks;

namespace ElvoTor.Actions
{
    /// <summary>
    /// Implements ILockchartActions. It keeps no state of its own apart from two lazily resolved
    /// action services, so every operation takes its inputs from arguments, ParameterManager
    /// entries and services fetched when needed.
    /// </summary>
    public class LockchartActions : ActionsBase, ILockchartActions
    {
        IColumnsActions _columnsActions;
        /// <summary>
        /// Resolved from the service locator on first read and cached, so the lookup happens on
        /// first use instead of in the constructor.
        /// </summary>
        IColumnsActions columnsActions
        {
            get
            {
                if (_columnsActions == null)
                {
                    _columnsActions = ServiceLocator.Current.GetService<IColumnsActions>();
                }
                return _columnsActions;
            }
        }

        IProgressViewActions _progressActions = null;
        /// <summary>
        /// Resolved and cached the same way as columnsActions. It is used for every progress update
        /// of the apply and autofill workers.
        /// </summary>
        IProgressViewActions progressActions
        {
            get
            {
                if (_progressActions == null)
                {
                    _progressActions = ServiceLocator.Current.GetService<IProgressViewActions>();
                }
                return _progressActions;
            }
        }

        public LockchartActions()
        {

        }

        /// <summary>
        /// Shows the key/cylinder picker, then opens the column settings for the kind the user
        /// chose. The affected-fields map is passed on only when the chosen kind matches
        /// columnsSection, the section the caller came from; otherwise the columns view gets null.
        /// For example, if this is called with LockchartKeys and the user picks Cylinder, the
        /// cylinder columns open with null.
        /// </summary>
        public void ShowListSettings(ColumnsSection columnsSection, Dictionary<PropertyInfo, ObservableCollection<string>> fieldsAffected)
        {
            ViewManager.ShowViewDialog<ViewSelectKeysOrCylinders>(StaticTexts.ViewSelectKeysCylindersTitle);
            // When the picker left no selection parameter, for instance because it was closed
            // without a choice, nothing else is shown.
            if (!ParameterManager.ExistsParameter<SelectionKeysOrCylindersParameter>()) { return; }

            SelectionKeysOrCylindersParameter selectionKeysOrCylinders = ParameterManager.GetParameter<SelectionKeysOrCylindersParameter>();
            // The three checks are separate ifs, but one selection type can match only one of
            // them, so at most one columns view opens.
            if (selectionKeysOrCylinders.SelectionKeyCylinderType == SelectionKeyCylinderType.Cylinder)
            {
                if (columnsSection == ColumnsSection.LockchartCylinders)
                {
                    columnsActions.ShowColumnsView(ColumnsSection.LockchartCylinders, fieldsAffected);
                }
                else
                {
                    columnsActions.ShowColumnsView(ColumnsSection.LockchartCylinders, null);
                }
            }
            if (selectionKeysOrCylinders.SelectionKeyCylinderType == SelectionKeyCylinderType.Key)
            {
                if (columnsSection == ColumnsSection.LockchartKeys)
                {
                    columnsActions.ShowColumnsView(ColumnsSection.LockchartKeys,  fieldsAffected);
                }
                else
                {
                    columnsActions.ShowColumnsView(ColumnsSection.LockchartKeys, null);
                }
            }
            if (selectionKeysOrCylinders.SelectionKeyCylinderType == SelectionKeyCylinderType.CKey)
            {
                if (columnsSection == ColumnsSection.LockchartCKeys)
                {
                    columnsActions.ShowColumnsView(ColumnsSection.LockchartCKeys, fieldsAffected);
                }
                else
                {
                    columnsActions.ShowColumnsView(ColumnsSection.LockchartCKeys, null);
                }
            }
        }
        public void ShowJobList()
        {
            ViewManager.ShowViewDialog<ViewJobList>(StaticTexts.ViewJobListTitle);
        }

        /// <summary>
        /// The report is generated only when the settings dialog left a
        /// LockchartReportResultParameter. ReportManager takes its input from the parameter store,
        /// not from arguments.
        /// </summary>
        public void ShowReportSettings()
        {
            ViewManager.ShowViewDialog<ViewLockchartReportSettings>(StaticTexts.ViewLockchartDynamicKeysAccessReportSettings);
            if (!ParameterManager.ExistsParameter<LockchartReportResultParameter>()) { return; }

            ReportManager.GenerateLockchartReport();
        }

        /// <summary>
        /// Applies the dynamic key's pending access changes. In normal mode the worker runs inside
        /// the ApplyDKChanges progress view. In silent mode it runs directly on the caller's thread
        /// with no dialog. The result is not taken from the worker: it is true only when
        /// ChangesAppliedToDynamicKeyParameter exists afterwards, and the worker adds that
        /// parameter only after both the key write and the database update succeeded.
        /// </summary>
        public bool ApplyDynamicKeyAccessesChanges(ElectronicKey dynamicKey, bool silentMode)
        {
            try
            {
                if (!silentMode)
                {
                    progressActions.ShowProgressView(ViewProgressTasks.ViewProgressTaskIDs.ApplyDKChanges, LanguageManager[StaticTexts.ViewProgressPleaseWait], false,
                        LanguageManager[StaticTexts.ActionLockchartApplyDynamicKeyAccessesStarted], () => ApplyDynamicKeyAccessesChangesThreadFunction(dynamicKey, silentMode), true);
                }
                else
                {
                    ApplyDynamicKeyAccessesChangesThreadFunction(dynamicKey, silentMode);
                }
                    // The parameter's presence is the only success signal. When authentication
                    // fails, the worker returns without adding it, so this method returns false
                    // without showing an error.
                    bool result = ParameterManager.ExistsParameter<ChangesAppliedToDynamicKeyParameter>();
                if (result)
                {
                    ChangesAppliedToDynamicKeyParameter changesAppliedParameter = ParameterManager.GetParameter<ChangesAppliedToDynamicKeyParameter>();
                    // The database step adds the pink-access parameter in non-silent mode whenever
                    // it settles a Plus_OFF, Plus_Plus or Plus_Minus side. Its presence here
                    // triggers a single information message, however many sides caused it.
                    if (ParameterManager.ExistsParameter<LockchartPinkAccessCreated>())
                    {
                        LockchartPinkAccessCreated pre = ParameterManager.GetParameter<LockchartPinkAccessCreated>();
                        MessageDialogManager.ShowInformation(LanguageManager[StaticTexts.MessageChartEditKeyPinkWarning]);
                    }
                }
                return result;
            }
            catch (Exception e)
            {
                // Any exception from showing the progress view or reading the parameters is logged
                // and turned into false.
                LogManager.LogException(e);
            }
            return false;
        }

        /// <summary>
        /// Builds the list of cylinder sides the dynamic key should hold after the change, and
        /// returns it. Sides being newly granted are appended to addDeltaLoalList and sides being
        /// withdrawn to removeDeltaLoalList. A side is considered only when it is in Functional
        /// mode and has a non-zero CLIQ group and UID. The ref lists are appended to and not
        /// cleared first, so entries the caller already placed there are kept and sorted together
        /// with the new ones.
        /// </summary>
        public ObservableCollection<LOALListItem> GenerateDynamicKeyLOALList(ElectronicKey dynamicKey, ref List<LOALListItem> addDeltaLoalList, ref List<LOALListItem> removeDeltaLoalList)
        {
            CylinderUtils cylinderUtils = new CylinderUtils();
            ObservableCollection<LOALListItem> newLoalList = new ObservableCollection<LOALListItem>();

            // The key's access row is read once. Each cylinder's two-part access pair is then
            // taken from it by the cylinder's AccessesIndex.
            Accesses accesses = ServiceLocator.Current.GetService<IAccessesService>().GetAccessesByID(dynamicKey.IDSystem, AccessesKeyType.ElectronicKey, dynamicKey.ID);
            ObservableCollection<Cylinder> cylinders = ServiceLocator.Current.GetService<ICylindersService>().GetCylindersBySystem(dynamicKey.IDSystem);
            int cylindersCount = cylinders.Count;

            for (int cylindersIndex = 0; cylindersIndex < cylindersCount; cylindersIndex++)
            {
                Cylinder cylinder = cylinders[cylindersIndex];

                AccessTypes accessType = accesses.GetAccess(cylinder.AccessesIndex);

                // Pass 1 is side A and pass 2 is side B. accessTypeAB starts as the A value and is
                // replaced with the B value only after side B passes its own three checks.
                for (int accessSideLoop = 1; accessSideLoop <= 2; accessSideLoop++)
                {
                    ElvoTor.Types.Accesses.AccessType accessTypeAB = accessType.A;
                    if (accessSideLoop == 1) // Access A
                    {
                        // A side that is not in Functional mode, or that has group 0 or UID 0, is
                        // skipped before its access value is looked at, so it never appears in any
                        // of the three lists.
                        if (cylinder.ProgrammedModeA != CLIQAPIProgrammingMode.Functional) { continue; }
                        if (cylinder.CLIQGroupA == 0) { continue; }
                        if (cylinder.CLIQUIDA == 0) { continue; }
                    }
                    else // Access B
                    {
                        if (cylinder.ProgrammedModeB != CLIQAPIProgrammingMode.Functional) { continue; }
                        if (cylinder.CLIQGroupB == 0) { continue; }
                        if (cylinder.CLIQUIDB == 0) { continue; }
                        accessTypeAB = accessType.B;
                    }

                    // The first half of the two-part value sets the list. ON_x sides stay in the
                    // key's list unchanged. Plus_x sides are new grants and go into both the new
                    // list and the add delta. Minus_x sides go only into the remove delta, so they
                    // are missing from the new list. OFF_x and any other values add nothing.
                    // Example: a side at Plus_OFF gives one entry in newLoalList and one in
                    // addDeltaLoalList.
                    switch (accessTypeAB)
                    {
                        case AccessType.ON_OFF:
                        case AccessType.ON_ON:
                        case AccessType.ON_Minus:
                        case AccessType.ON_Plus:
                            if (accessSideLoop == 1)
                            {
                                newLoalList.Add(new LOALListItem(cylinder, LockchartAccessSide.A));
                            }
                            if (accessSideLoop == 2)
                            {
                                newLoalList.Add(new LOALListItem(cylinder, LockchartAccessSide.B));
                            }
                            break;
                        case AccessType.Plus_OFF:
                        case AccessType.Plus_ON:
                        case AccessType.Plus_Minus:
                        case AccessType.Plus_Plus:
                            if (accessSideLoop == 1)
                            {
                                newLoalList.Add(new LOALListItem(cylinder, LockchartAccessSide.A));
                                addDeltaLoalList.Add(new LOALListItem(cylinder, LockchartAccessSide.A));
                            }
                            if (accessSideLoop == 2)
                            {
                                newLoalList.Add(new LOALListItem(cylinder, LockchartAccessSide.B));
                                addDeltaLoalList.Add(new LOALListItem(cylinder, LockchartAccessSide.B));
                            }
                            break;
                        case AccessType.Minus_OFF:
                        case AccessType.Minus_ON:
                        case AccessType.Minus_Minus:
                        case AccessType.Minus_Plus:
                            if (accessSideLoop == 1)
                            {
                                removeDeltaLoalList.Add(new LOALListItem(cylinder, LockchartAccessSide.A));
                            }
                            if (accessSideLoop == 2)
                            {
                                removeDeltaLoalList.Add(new LOALListItem(cylinder, LockchartAccessSide.B));
                            }
                            break;
                    }
                }
            }
            // All three lists are ordered by a group key: the cylinder's CLIQGroupA when it is
            // non-zero, else CLIQGroupB, whichever side the entry is for. Example: a cylinder with
            // GroupA 0 and GroupB 7 sorts under 7, and one with GroupA 3 and GroupB 9 sorts under
            // 3 even for its side-B entry. OrderBy is stable, so entries with equal keys keep
            // cylinder order, with A before B.
            List<LOALListItem> result = newLoalList.OrderBy(el => { if (el.Cylinder.CLIQGroupA == 0) { return el.Cylinder.CLIQGroupB; } else { return el.Cylinder.CLIQGroupA; } }).ToList();
            int count = result.Count;
            // The collection is refilled in place instead of being replaced, so the same instance
            // is returned. Below, the same approach keeps the caller's ref list objects.
            newLoalList.Clear();
            for (int i = 0; i < count; i++)
            {
                newLoalList.Add(result[i]);
            }
            // Unlike the other two, the add delta is sorted descending. The thread function
            // therefore handles its groups from the highest key to the lowest while its step
            // number counts down to 1.
            result = addDeltaLoalList.OrderByDescending(el => { if (el.Cylinder.CLIQGroupA == 0) { return el.Cylinder.CLIQGroupB; } else { return el.Cylinder.CLIQGroupA; } }).ToList();
            count = result.Count;
            addDeltaLoalList.Clear();
            for (int i = 0; i < count; i++)
            {
                addDeltaLoalList.Add(result[i]);
            }
            result = removeDeltaLoalList.OrderBy(el => { if (el.Cylinder.CLIQGroupA == 0) { return el.Cylinder.CLIQGroupB; } else { return el.Cylinder.CLIQGroupA; } }).ToList();
            count = result.Count;
            removeDeltaLoalList.Clear();
            for (int i = 0; i < count; i++)
            {
                removeDeltaLoalList.Add(result[i]);
            }

            return newLoalList;
        }

        /// <summary>
        /// Runs the autofill worker inside the AutofillChangingAccesses progress view. The
        /// rectangle and the requested access types come from
        /// LockchartAutoFillAccessesResultParameter, which must already be in ParameterManager when
        /// this is called.
        /// </summary>
        public void AutofillAccesses()
        {
            ServiceLocator.Current.GetService<IProgressViewActions>().ShowProgressView(ViewProgressTasks.ViewProgressTaskIDs.AutofillChangingAccesses, LanguageManager[StaticTexts.ViewProgressPleaseWait], false,
                       LanguageManager[StaticTexts.ActionLockchartAutofillChangingAccesses], () => AutofillAccessesThreadFunction(), true);
        }

        /// <summary>
        /// Settles the dynamic key's pending changes in the database after they were written to the
        /// key. It cancels the key's pending access jobs, resets its job element status, and
        /// rewrites every Plus_x side as ON_x and every Minus_x side as OFF_x. All of this runs in
        /// one transaction scope. Any exception returns false with the scope left uncompleted, so
        /// its database work is rolled back. The controller deletion and the status message run
        /// only after the scope has completed.
        /// </summary>
        bool ApplyDynamicKeyAccessesChangesDatabase(ElectronicKey dynamicKey, bool silentMode)
        {
            try
            {
                IDynamicKeyJobsService dynamicKeyJobService = ServiceLocator.Current.GetService<IDynamicKeyJobsService>();
                IElectronicKeysService electronicKeysService = ServiceLocator.Current.GetService<IElectronicKeysService>();
                IControllerActions controllerActions = ServiceLocator.Current.GetService<IControllerActions>();

                List<int> jobIDsDelete = new List<int>();

                using (TransactionScope transactionScope = DatabaseManager.GenerateTransactionScope())
                {
                    // Job IDs are collected only when the controller holds Authorizations jobs for
                    // this key. Of the key's jobs, only those that are SentToController, of type
                    // Authorizations, and with reason SetCylinderPermissions are queued for
                    // deletion on the controller.
                    if (dynamicKeyJobService.AreThereJobsInControllerForDynamicKey(dynamicKey.IDSystem, dynamicKey.ID, new JobType[] { JobType.Authorizations }))
                    {
                        ObservableCollection<Job> jobs = dynamicKeyJobService.GetDynamicKeyJobsByDynamicKey(dynamicKey);
                        int jobsCount = jobs.Count();
                        for (int jobIndex = 0; jobIndex < jobsCount; jobIndex++)
                        {
                            Job jobSaved = jobs[jobIndex];
                            if (jobSaved.Status == JobStatus.SentToController)
                            {
                                if (jobSaved.Type == JobType.Authorizations)
                                {
                                    if (jobSaved.Reason == JobReason.SetCylinderPermissions)
                                    {
                                        jobIDsDelete.Add(jobSaved.ID);
                                    }
                                }
                            }
                        }
                    }

                    // Deletes all of the key's access jobs locally inside the transaction. The
                    // matching deletion on the controller is started after the commit, using
                    // jobIDsDelete.
                    dynamicKeyJobService.DeleteAccessesJobsByDynamicKey(dynamicKey.IDSystem, dynamicKey.ID);
                    
                    // The status is stored as None first. The in-memory object is then set to
                    // CurrentKey when it is the key open in the lockchart editor, so the stored
                    // value and the object can differ, and it is the object that the final message
                    // carries.
                    dynamicKey.JobElementStatus = JobElementStatus.None;
                    electronicKeysService.UpdateElectronicKey(dynamicKey);

                    if (ProgramContext.Current.Lockchart.KeyBeingEdited != null)
                    {
                        if (ProgramContext.Current.Lockchart.KeyBeingEdited.ID == dynamicKey.ID)
                        {
                            dynamicKey.JobElementStatus = JobElementStatus.CurrentKey;
                        }
                        else
                        {
                            dynamicKey.JobElementStatus = JobElementStatus.None;
                        }
                    }
                    else
                    {
                        dynamicKey.JobElementStatus = JobElementStatus.None;
                    }

                    ICylindersService cylinderService = ServiceLocator.Current.GetService<ICylindersService>();
                    IAccessesService accessesService = ServiceLocator.Current.GetService<IAccessesService>();

                    Accesses accesses = accessesService.GetAccessesByID(dynamicKey.IDSystem, AccessesKeyType.ElectronicKey, dynamicKey.ID);
                    ObservableCollection<Cylinder> cylinders = cylinderService.GetCylindersBySystem(dynamicKey.IDSystem);
                    int cylindersCount = cylinders.Count;
                    // Both sides of every cylinder are rewritten: Plus_ON becomes ON_ON, Plus_OFF
                    // becomes ON_OFF, Plus_Plus becomes ON_Plus, Plus_Minus becomes ON_Minus, and
                    // each Minus_x becomes OFF_x. Values that already start with ON or OFF are not
                    // matched by the switch and are written back as they are.
                    for (int cylinderIndex = 0; cylinderIndex < cylindersCount; cylinderIndex++)
                    {
                        Cylinder cylinder = cylinders[cylinderIndex];
                        AccessTypes accessType = accesses.GetAccess(cylinder.AccessesIndex);
                        for (int accessSideLoop = 1; accessSideLoop <= 2; accessSideLoop++)
                        {
                            AccessType accessTypeAB = accessType.A;
                            if (accessSideLoop == 2)
                            {
                                accessTypeAB = accessType.B;
                            }
                            switch (accessTypeAB)
                            {
                                case AccessType.Plus_ON:
                                    accessTypeAB = AccessType.ON_ON;
                                    break;
                                case AccessType.Plus_OFF:
                                    accessTypeAB = AccessType.ON_OFF;
                                    // Three of the four Plus cases add the pink-access parameter;
                                    // Plus_ON does not. In silent mode none of them add it.
                                    if (!silentMode)
                                    {
                                        ParameterManager.AddParameter(new LockchartPinkAccessCreated());
                                    }
                                    break;
                                case AccessType.Plus_Plus:
                                    accessTypeAB = AccessType.ON_Plus;
                                    if (!silentMode)
                                    {
                                        ParameterManager.AddParameter(new LockchartPinkAccessCreated());
                                    }
                                    break;
                                case AccessType.Plus_Minus:
                                    accessTypeAB = AccessType.ON_Minus;
                                    if (!silentMode)
                                    {
                                        ParameterManager.AddParameter(new LockchartPinkAccessCreated());
                                    }
                                    break;
                                case AccessType.Minus_ON:
                                    accessTypeAB = AccessType.OFF_ON;
                                    break;
                                case AccessType.Minus_OFF:
                                    accessTypeAB = AccessType.OFF_OFF;
                                    break;
                                case AccessType.Minus_Plus:
                                    accessTypeAB = AccessType.OFF_Plus;
                                    break;
                                case AccessType.Minus_Minus:
                                    accessTypeAB = AccessType.OFF_Minus;
                                    break;
                            }
                            if (accessSideLoop == 1)
                            {
                                accessType.A = accessTypeAB;
                            }
                            else
                            {
                                accessType.B = accessTypeAB;
                            }
                            // The updated pair is written back into the row after each side, and
                            // the row is saved once per cylinder after both sides are done.
                            accesses.SetAccess(cylinder.AccessesIndex, accessType);
                        }
                        accessesService.UpdateAccesses(accesses);
                    }
                    // The null-conditional call allows GenerateTransactionScope to return no
                    // scope, in which case the updates run without one.
                    transactionScope?.Complete();
                }
                if (jobIDsDelete.Count > 0)
                {
                    // The controller deletion is started but its task is not awaited, so this
                    // method returns before the controller answers and does not look at the
                    // deleted IDs.
                    Task<List<int>> jobsDeleted = controllerActions.DeleteJobsFromControllerAsync(jobIDsDelete);
                }
                // Tells listeners about the key's job element status, using the CurrentKey or None
                // value set above.
                MessageManager.Send(new DynamicKeyJobElementStatusChangedMessage(dynamicKey));
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Maps a cylinder type to the side that autofill acts on. EM and E_ give A, ME and _E give
        /// B, MM and EE give Both, and any other type gives None. It is called only for
        /// single-electronic cylinders; double-electronic ones are handled side by side.
        /// </summary>
        LockchartAccessSide GetAccessSideFromKey(Cylinder cylinder)
        {
            switch (cylinder.Type)
            {
                case CylinderType.EM:
                case CylinderType.E_: return LockchartAccessSide.A;
                case CylinderType.ME:
                case CylinderType._E: return LockchartAccessSide.B;
                case CylinderType.MM:
                case CylinderType.EE: return LockchartAccessSide.Both;
            }
            return LockchartAccessSide.None;
        }

        /// <summary>
        /// True only when every checked element is fully programmed. Each requested side must be
        /// Functional with a positive CLIQ group and UID. Unless ignoreElectronicKeyCLIQ is set,
        /// the key must also be Functional with a positive group and UID. With side None no
        /// cylinder side is checked. electronicKey is read only when the flag is false, so null is
        /// accepted only together with true, as the key-group path passes it. Example: side Both
        /// with CLIQGroupB 0 returns false.
        /// </summary>
        bool AreAccessesComplete(Cylinder cylinder, LockchartAccessSide accessSide, ElectronicKey electronicKey, bool ignoreElectronicKeyCLIQ = false)
        {
            bool needToFlush = false;
            bool needToFlushElectronicKey = false;

            if (accessSide == LockchartAccessSide.A || accessSide == LockchartAccessSide.Both)
            {
                if (cylinder.ProgrammedModeA != CLIQAPIProgrammingMode.Functional || cylinder.CLIQGroupA <= 0 || cylinder.CLIQUIDA <= 0)
                {
                    needToFlush = true;
                }
            }
            if (accessSide == LockchartAccessSide.B || accessSide == LockchartAccessSide.Both)
            {
                if (cylinder.ProgrammedModeB != CLIQAPIProgrammingMode.Functional || cylinder.CLIQGroupB <= 0 || cylinder.CLIQUIDB <= 0)
                {
                    needToFlush = true;
                }
            }
            if (!ignoreElectronicKeyCLIQ)
            {
                if (electronicKey.ProgrammedMode != CLIQAPIProgrammingMode.Functional || electronicKey.CLIQGroup <= 0 || electronicKey.CLIQUID <= 0)
                {
                    needToFlushElectronicKey = true;
                }
            }
            if (needToFlush || needToFlushElectronicKey)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Decides whether a requested autofill type should change a cell, given the cell's current
        /// two-part value: B's for side B and A's for any other side. The request checked is
        /// singleAccessType for single-electronic cylinders, and the A or B double type otherwise.
        /// A request of None is always refused. In each mode the current values fall into two sets:
        /// one refuses a Minus request and the other refuses a Plus request. Values missing from
        /// the active mode's switch return false.
        /// </summary>
        bool CheckIfSetOrConditionCanBeSatisfied(bool editModeKeysSelected, bool singleElectronic, Accesses accesses, LockchartAccessSide accessSide, AccessTypes accessType, ElvoTor.Types.Accesses.AccessType singleAccessType, ElvoTor.Types.Accesses.AccessType doubleAccessAType, ElvoTor.Types.Accesses.AccessType doubleAccessBType)
        {
            AccessType accessTypeAB;
            if (editModeKeysSelected)
            {
                accessTypeAB = accessType.A;
                if (accessSide == LockchartAccessSide.B)
                {
                    accessTypeAB = accessType.B;
                }
                // The edit-mode sets are as follows. OFF_x, ON_Minus, Minus_OFF, Minus_ON and
                // Minus_Minus refuse Minus. ON_OFF, ON_ON, ON_Plus, Minus_Plus and Plus_x refuse
                // Plus. Example: side A at ON_OFF on a single-electronic cylinder returns false
                // for a Plus request and true for a Minus request. Plain values such as ON or OFF
                // are not listed here and give false.
                switch (accessTypeAB)
                {
                    case AccessType.OFF_OFF:
                    case AccessType.OFF_ON:
                    case AccessType.OFF_Minus:
                    case AccessType.OFF_Plus:
                    case AccessType.ON_Minus:
                    case AccessType.Minus_OFF:
                    case AccessType.Minus_ON:
                    case AccessType.Minus_Minus:
                        if (singleElectronic)
                        {
                            if ((singleAccessType == ElvoTor.Types.Accesses.AccessType.Minus) || (singleAccessType == ElvoTor.Types.Accesses.AccessType.None))
                            {
                                return false;
                            }
                        }
                        else
                        {
                            // For a double-electronic cylinder only the request for the given side
                            // is checked. Side None or Both matches neither branch and returns
                            // true.
                            if (accessSide == LockchartAccessSide.A)
                            {
                                if ((doubleAccessAType == ElvoTor.Types.Accesses.AccessType.Minus) || (doubleAccessAType == ElvoTor.Types.Accesses.AccessType.None))
                                {
                                    return false;
                                }
                            }
                            if (accessSide == LockchartAccessSide.B)
                            {
                                if ((doubleAccessBType == ElvoTor.Types.Accesses.AccessType.Minus) || (doubleAccessBType == ElvoTor.Types.Accesses.AccessType.None))
                                {
                                    return false;
                                }
                            }
                        }
                        return true;
                    case AccessType.ON_OFF:
                    case AccessType.ON_ON:
                    case AccessType.ON_Plus:
                    case AccessType.Minus_Plus:
                    case AccessType.Plus_OFF:
                    case AccessType.Plus_ON:
                    case AccessType.Plus_Minus:
                    case AccessType.Plus_Plus:
                        if (singleElectronic)
                        {
                            if (singleAccessType == ElvoTor.Types.Accesses.AccessType.Plus || singleAccessType == ElvoTor.Types.Accesses.AccessType.None)
                            {
                                return false;
                            }
                        }
                        else
                        {
                            if (accessSide == LockchartAccessSide.A)
                            {
                                if (doubleAccessAType == ElvoTor.Types.Accesses.AccessType.Plus || doubleAccessAType == ElvoTor.Types.Accesses.AccessType.None)
                                {
                                    return false;
                                }
                            }
                            if (accessSide == LockchartAccessSide.B)
                            {
                                if (doubleAccessBType == ElvoTor.Types.Accesses.AccessType.Plus || doubleAccessBType == ElvoTor.Types.Accesses.AccessType.None)
                                {
                                    return false;
                                }
                            }
                        }
                        return true;

                }
            }
            else
            {
                accessTypeAB = accessType.A;
                if (accessSide == LockchartAccessSide.B)
                {
                    accessTypeAB = accessType.B;
                }
                // Outside edit mode the sets follow the second half of the value, together with
                // plain ON, Plus, OFF and Minus. Values ending in ON or Plus refuse Plus, and
                // values ending in OFF or Minus refuse Minus. Example: side B at Minus_ON on a
                // double-electronic cylinder returns false for a B request of Plus and true for
                // Minus.
                switch (accessTypeAB)
                {
                    case AccessType.ON:
                    case AccessType.Plus:
                    case AccessType.OFF_ON:
                    case AccessType.OFF_Plus:
                    case AccessType.ON_ON:
                    case AccessType.ON_Plus:
                    case AccessType.Minus_ON:
                    case AccessType.Minus_Plus:
                    case AccessType.Plus_ON:
                    case AccessType.Plus_Plus:
                        if (singleElectronic)
                        {
                            if (singleAccessType == ElvoTor.Types.Accesses.AccessType.Plus || singleAccessType == ElvoTor.Types.Accesses.AccessType.None)
                            {
                                return false;
                            }
                        }
                        else
                        {
                            if (accessSide == LockchartAccessSide.A)
                            {
                                if (doubleAccessAType == ElvoTor.Types.Accesses.AccessType.Plus || doubleAccessAType == ElvoTor.Types.Accesses.AccessType.None)
                                {
                                    return false;
                                }
                            }
                            if (accessSide == LockchartAccessSide.B)
                            {
                                if (doubleAccessBType == ElvoTor.Types.Accesses.AccessType.Plus || doubleAccessBType == ElvoTor.Types.Accesses.AccessType.None)
                                {
                                    return false;
                                }
                            }
                        }
                        return true;
                    case AccessType.OFF:
                    case AccessType.Minus:
                    case AccessType.OFF_OFF:
                    case AccessType.OFF_Minus:
                    case AccessType.ON_OFF:
                    case AccessType.ON_Minus:
                    case AccessType.Minus_OFF:
                    case AccessType.Minus_Minus:
                    case AccessType.Plus_OFF:
                    case AccessType.Plus_Minus:
                        if (singleElectronic)
                        {
                            if ((singleAccessType == ElvoTor.Types.Accesses.AccessType.Minus) || singleAccessType == ElvoTor.Types.Accesses.AccessType.None)
                            {
                                return false;
                            }
                        }
                        else
                        {
                            if (accessSide == LockchartAccessSide.A)
                            {
                                if ((doubleAccessAType == ElvoTor.Types.Accesses.AccessType.Minus) || (doubleAccessAType == ElvoTor.Types.Accesses.AccessType.None))
                                {
                                    return false;
                                }
                            }
                            if (accessSide == LockchartAccessSide.B)
                            {
                                if ((doubleAccessBType == ElvoTor.Types.Accesses.AccessType.Minus) || (doubleAccessBType == ElvoTor.Types.Accesses.AccessType.None))
                                {
                                    return false;
                                }
                            }
                        }
                        return true;
                }

            }

            return false;
        }

        /// <summary>
        /// Key lines are applied through the manual-elements transition manager with no side
        /// argument. Completeness is not checked afterwards, so key lines never raise the shared
        /// message flag.
        /// </summary>
        private void ApplyAccessTypeByKeyLine(KeyLine keyLine, Cylinder cylinder)
        {
            LockchartAccessesTransitionManagerManuallyElements lockchartAccessesTransitionManagerManuallyElements = new LockchartAccessesTransitionManagerManuallyElements();
            lockchartAccessesTransitionManagerManuallyElements.Transition(cylinder, keyLine);
        }

        /// <summary>
        /// Applies one side for an electronic key. Edit mode uses the dynamic-key transition and
        /// other modes the cylinder-edit transition. Afterwards it records whether the cylinder
        /// side or the key is left without full CLIQ programming. messageShowed is only ever raised
        /// and never lowered, so a single incomplete cell anywhere in the run is enough to show the
        /// final message.
        /// </summary>
        private void ApplyAccessTypeByElectronicKey(bool editModeKeysSelected, ElectronicKey electronicKey, Cylinder cylinder, LockchartAccessSide accessSide, ref bool messageShowed)
        {
            if (editModeKeysSelected)
            {
                LockchartAccessesDynamicKeyForKeyJobModeTransition lockchartAccessesDynamicKeyForKeyJobModeTransition = new LockchartAccessesDynamicKeyForKeyJobModeTransition();
                lockchartAccessesDynamicKeyForKeyJobModeTransition.Transition(cylinder, electronicKey, accessSide, true);
                bool messageShowedCurrent = !AreAccessesComplete(cylinder, accessSide, electronicKey);
                if (!messageShowed)
                {
                    messageShowed = messageShowedCurrent;
                }
            }
            else
            {
                LockchartAccessesElectronicKeyForCylinderEditModeTransition lockchartAccessesElectronicKeyForCylinderEditModeTransition = new LockchartAccessesElectronicKeyForCylinderEditModeTransition();
                lockchartAccessesElectronicKeyForCylinderEditModeTransition.Transition(cylinder, electronicKey, accessSide, true);
                bool messageShowedCurrent = !AreAccessesComplete(cylinder, accessSide, electronicKey);
                if (!messageShowed)
                {
                    messageShowed = messageShowedCurrent;
                }
            }
        }

        /// <summary>
        /// Key-group version of the electronic-key apply. No key is passed, so the completeness
        /// check skips the key part and tests only the cylinder side.
        /// </summary>
        private void ApplyAccessTypeByKeyGroup(KeyGroup keyGroup, Cylinder cylinder, LockchartAccessSide accessSide, ref bool messageShowed)
        {
            LockchartAccessesKeyGroupForCylinderEditModeTransition lockchartAccessesKeyGroupForCylinderEditModeTransition = new LockchartAccessesKeyGroupForCylinderEditModeTransition();
            lockchartAccessesKeyGroupForCylinderEditModeTransition.Transition(cylinder, keyGroup, accessSide, true);
            bool messageShowedCurrent = !AreAccessesComplete(cylinder, accessSide, null, true);
            if (!messageShowed)
            {
                messageShowed = messageShowedCurrent;
            }
        }

        /// <summary>
        /// Worker that programs the dynamic key and then updates the database. After
        /// authenticating, it builds the target list and both deltas and picks the delta path or
        /// the full path. The delta path sends removals in batches, flushes them, sends additions
        /// group by group in chunks, flushes those, and checks the key's CRC. Any exception shows
        /// the write-failed error, runs the database step if it has not been reached yet, and
        /// closes the progress view.
        /// </summary>
        void ApplyDynamicKeyAccessesChangesThreadFunction(ElectronicKey dynamicKey, bool silentMode)
        {
            bool needControllerConfiguration = false;
            
            IConfigurationService configurationService = ServiceLocator.Current.GetService<IConfigurationService>();
            ICLIQAPIActions cliqAPIActions = ServiceLocator.Current.GetService<ICLIQAPIActions>();
            IAuthenticationActions authenticationActions = ServiceLocator.Current.GetService<IAuthenticationActions>();
            IEventActions eventActions = ServiceLocator.Current.GetService<IEventActions>();

            using (CLIQAPICommunicationTransaction transaction = new CLIQAPICommunicationTransaction())
            {
                try
                {
                    LogManager.LogTechnical(StaticTexts.ActionLockchartStartApplyOffline);
                    // Both authentications must succeed before anything is sent. A failure returns
                    // without an error dialog and without the success parameter, so the caller
                    // reports false, and the finally block still closes the progress view.
                    if (authenticationActions.AuthenticateCurrentCKey(CLIQAPIPDPort.SystemKey, false) != CLIQAPICKeyAuthenticationResult.Authenticated) { return; }
                    if (authenticationActions.AuthenticateIndirect(CLIQAPIPDPort.Key, true) != CLIQAPIIndirectAuthenticationResult.Authenticated) { return; }

                    IFirmwareActions firmwareActions = ServiceLocator.Current.GetService<IFirmwareActions>();

                    if (!silentMode)
                    {
                        progressActions.SetProgressViewText(ViewProgressTasks.ViewProgressTaskIDs.ApplyDKChanges, LanguageManager[StaticTexts.ActionLockchartApplyProgress], "");
                    }

                    LogManager.LogTechnical(StaticTexts.ActionLockchartApplyOfflineUsingDelta);

                    List<LOALListItem> addDeltaLoalList = new List<LOALListItem>();
                    List<LOALListItem> removeDeltaLoalList = new List<LOALListItem>();

                    ObservableCollection<LOALListItem> newLoalList = GenerateDynamicKeyLOALList(dynamicKey, ref addDeltaLoalList, ref removeDeltaLoalList);

                    // CanUseDelta also talks to the key, through the CRC query and page reads, so
                    // it has to run after authentication and before any write.
                    bool deltaListUse = CanUseDelta(dynamicKey, newLoalList, addDeltaLoalList, removeDeltaLoalList);

                    // A LOALListDeleted event is recorded before any write, with cylinder ID 0 and
                    // side None, whichever path is taken.
                    eventActions.GenerateDynamicKeyAccessChangeEvent(dynamicKey, DateTime.Now, ProgramContext.Current.Authentication.AuthenticatedCKey, 0, LockchartAccessSide.None, EventAccessChangeType.LOALListDeleted);

                    LogManager.LogTechnical(StaticTexts.ActionLockchartApplySendToKeyListDeleted);

                    string txtApplyCounterProgress = LanguageManager[StaticTexts.ActionLockchartApplyProgressCounter];

                    if (deltaListUse)
                    {
                        int deltaDeleteCount = removeDeltaLoalList.Count;
                        int deltaAddCount = addDeltaLoalList.Count;
                        if (!silentMode)
                        {
                            if (deltaAddCount > 0 || deltaDeleteCount > 0)
                            {
                                progressActions.SetProgressViewBarMode(ViewProgressTasks.ViewProgressTaskIDs.ApplyDKChanges, true, false);
                                progressActions.SetProgressViewTextAndProgressBarData(ViewProgressTasks.ViewProgressTaskIDs.ApplyDKChanges, string.Format(txtApplyCounterProgress, 0, deltaAddCount + deltaDeleteCount), 0, deltaAddCount + deltaDeleteCount, 0);
                            }
                        }
                        List<int> elementsCount = new List<int>();
                        List<int> origIndirectGroupID = new List<int>();
                        int index = 0;
                        // Removals are sent in batches. Each pass takes the head of the remaining
                        // list, so deltaEntryIndex only counts passes. A batch is sent when the
                        // counter is a non-zero multiple of 9 or when the list has run empty.
                        // Example with 20 removals: sends happen at counts 9, 18 and 19 and carry
                        // 10, 9 and 1 entries.
                        for (int deltaEntryIndex = 0; deltaEntryIndex < deltaDeleteCount; deltaEntryIndex++)
                        {
                            if (!silentMode)
                            {
                                progressActions.SetProgressViewTextAndProgressBarData(ViewProgressTasks.ViewProgressTaskIDs.ApplyDKChanges, string.Format(txtApplyCounterProgress, (deltaEntryIndex + 1).ToString(), deltaAddCount + deltaDeleteCount), 0, deltaAddCount + deltaDeleteCount, deltaEntryIndex + 1);
                            }
                            // The head entry is removed only inside the side A or side B branch.
                            // The generated lists hold only those two sides, so every pass takes
                            // one entry off.
                            LOALListItem deltacylinder = removeDeltaLoalList[0];
                            if (deltacylinder.CylinderSide == LockchartAccessSide.A)
                            {
                                elementsCount.Add(deltacylinder.Cylinder.CLIQUIDA);
                                origIndirectGroupID.Add(deltacylinder.Cylinder.CLIQGroupA);
                                removeDeltaLoalList.Remove(deltacylinder);
                            }
                            if (deltacylinder.CylinderSide == LockchartAccessSide.B)
                            {
                                elementsCount.Add(deltacylinder.Cylinder.CLIQUIDB);
                                origIndirectGroupID.Add(deltacylinder.Cylinder.CLIQGroupB);
                                removeDeltaLoalList.Remove(deltacylinder);
                            }

                            if (((deltaEntryIndex > 0) && (deltaEntryIndex % 9 == 0)) || (removeDeltaLoalList.Count == 0))
                            {
                                try
                                {
                                    // The position argument is index + 1, one-based, and index
                                    // grows by the batch size only after a successful send. A
                                    // failed batch is ignored and its entries dropped, and the
                                    // next batch is sent at the same position.
                                    CLIQAPI.Accesses.DeleteCylinderDeltaLOAL(CLIQAPIPDPort.Key, (ushort)(index + 1), origIndirectGroupID, elementsCount);
                                    index += elementsCount.Count;
                                }
                                catch
                                {

                                }
                                elementsCount.Clear();
                                origIndirectGroupID.Clear();
                            }

                        }
                        // Flushes with the number of removals actually sent and an add count of 0.
                        // The flush after the additions passes the counts the other way round.
                        CLIQAPI.Accesses.FlushDeltaLOAL(CLIQAPIPDPort.Key, 0, (ushort)index);

                        int totalDeltaCount = 0;
                        // totalSteps counts distinct groups per side: the distinct CLIQGroupA
                        // values among side-A additions plus the distinct CLIQGroupB values among
                        // side-B additions. Example: side-A additions in groups 7, 7 and 4 plus
                        // one side-B addition in group 7 give 2 + 1 = 3.
                        int totalSteps = addDeltaLoalList.FindAll(el => el.CylinderSide == LockchartAccessSide.A).Select(el => el.Cylinder.CLIQGroupA).Distinct().Count() +
                                         addDeltaLoalList.FindAll(el => el.CylinderSide == LockchartAccessSide.B).Select(el => el.Cylinder.CLIQGroupB).Distinct().Count();
                        int lockNbCompleted = -1;
                        // The loop runs deltaAddCount times, but each useful pass removes a whole
                        // group from addDeltaLoalList. Once the list is empty, the remaining
                        // passes only advance the progress bar.
                        for (int indexDALL = 0; indexDALL < deltaAddCount; indexDALL++)
                        {
                            if (!silentMode)
                            {
                                progressActions.SetProgressViewTextAndProgressBarData(ViewProgressTasks.ViewProgressTaskIDs.ApplyDKChanges, string.Format(txtApplyCounterProgress, (indexDALL + 1).ToString(), deltaAddCount + deltaDeleteCount), 0, deltaAddCount + deltaDeleteCount, deltaDeleteCount + indexDALL + 1);
                            }
                            if (addDeltaLoalList.Count > 0)
                            {
                                // lockNbCompleted starts at -1, so the step number totalSteps -
                                // lockNbCompleted counts down from totalSteps for the first group
                                // to 1 for the last. With totalSteps 3 the groups are sent as 3, 2
                                // and 1.
                                lockNbCompleted += 1;

                                // The head of the list, which has the highest group key after the
                                // descending sort, chooses the group and side. All entries that
                                // share both are collected and removed in one go, and their UIDs
                                // are kept in list order.
                                LOALListItem deltacylinderBase = addDeltaLoalList[0];
                                // indirectGroupIDAccess starts as group A and is switched to group
                                // B for side-B items. It is the group sent with every chunk of
                                // this pass and the one used for the GroupSIDWrong lookup.
                                int indirectGroupIDAccess = deltacylinderBase.Cylinder.CLIQGroupA;
                                if (deltacylinderBase.CylinderSide == LockchartAccessSide.A)
                                {
                                    elementsCount = addDeltaLoalList.FindAll(delegate (LOALListItem item) { return (item.Cylinder.CLIQGroupA == deltacylinderBase.Cylinder.CLIQGroupA) && (item.CylinderSide == deltacylinderBase.CylinderSide); })
                                        .Select(el => el.Cylinder.CLIQUIDA).ToList();
                                    addDeltaLoalList.RemoveAll(delegate (LOALListItem item) { return (item.Cylinder.CLIQGroupA == indirectGroupIDAccess) && (item.CylinderSide == deltacylinderBase.CylinderSide); });
                                }
                                if (deltacylinderBase.CylinderSide == LockchartAccessSide.B)
                                {
                                    indirectGroupIDAccess = deltacylinderBase.Cylinder.CLIQGroupB;
                                    elementsCount = addDeltaLoalList.FindAll(delegate (LOALListItem item) { return (item.Cylinder.CLIQGroupB == deltacylinderBase.Cylinder.CLIQGroupB) && (item.CylinderSide == deltacylinderBase.CylinderSide); })
                                        .Select(el => el.Cylinder.CLIQUIDB).ToList();
                                    addDeltaLoalList.RemoveAll(delegate (LOALListItem item) { return (item.Cylinder.CLIQGroupB == indirectGroupIDAccess) && (item.CylinderSide == deltacylinderBase.CylinderSide); });
                                }
                                List<int> elementsToAppend = new List<int>();

                                int elementIter = 0;
                                // The UIDs of one group are sent in chunks. A chunk goes out when
                                // elementIter is a non-zero multiple of 8 or is the group's last
                                // UID. Example with 20 UIDs: sends happen at 8, 16 and 19 and
                                // carry 9, 8 and 3 UIDs. One SettingAccessProgrammed event is
                                // logged per UID, and totalDeltaCount counts them all for the
                                // final flush.
                                while (elementIter < elementsCount.Count)
                                {
                                    elementsToAppend.Add(elementsCount[elementIter]);
                                    totalDeltaCount++;
                                    eventActions.GenerateDynamicKeyAccessChangeEvent(dynamicKey, DateTime.Now, ProgramContext.Current.Authentication.AuthenticatedCKey, deltacylinderBase.Cylinder.ID, deltacylinderBase.CylinderSide, EventAccessChangeType.SettingAccessProgrammed);
                                    if (((elementIter > 0) && (elementIter % 8 == 0)) || (elementIter + 1 == elementsCount.Count))
                                    {
                                        bool groupIDIncorrect = false;
                                        // The entry is looked up in the target list by group and
                                        // first UID to read its GroupSIDWrong flag. The side
                                        // tested is the side of the current item. Find returns
                                        // null when nothing matches.
                                        if (deltacylinderBase.CylinderSide == LockchartAccessSide.A)
                                        {
                                            if (newLoalList.ToList().Find(delegate (LOALListItem item) { return (item.Cylinder.CLIQGroupA == indirectGroupIDAccess) && (item.Cylinder.CLIQUIDA == elementsToAppend[0]); }).Cylinder.GroupSIDWrong)
                                            {
                                                groupIDIncorrect = true;
                                            }
                                        }
                                        if (deltacylinderBase.CylinderSide == LockchartAccessSide.B)
                                        {
                                            if (newLoalList.ToList().Find(delegate (LOALListItem item) { return (item.Cylinder.CLIQGroupB == indirectGroupIDAccess) && (item.Cylinder.CLIQUIDB == elementsToAppend[0]); }).Cylinder.GroupSIDWrong)
                                            {
                                                groupIDIncorrect = true;
                                            }
                                        }
                                        // The normal add is used unless the new-list entry for the
                                        // chunk's first UID is marked GroupSIDWrong, in which case
                                        // the short-SID variant is used. Both take CLIQFCode from
                                        // the first entry of newLoalList, which holds every added
                                        // side and so is not empty whenever this point is reached.
                                        if (!groupIDIncorrect)
                                        {
                                            CLIQAPI.Accesses.AddCylinderToDeltaLOAL(CLIQAPIPDPort.Key, dynamicKey.IDSystem, 
                                                (ushort)(totalSteps - lockNbCompleted), newLoalList[0].Cylinder.CLIQFCode, indirectGroupIDAccess, elementsToAppend);
                                        }
                                        else
                                        {
                                            CLIQAPI.Accesses.AddCylinderToDeltaLOAL_ShortSID(CLIQAPIPDPort.Key, dynamicKey.IDSystem,
                                                (ushort)(totalSteps - lockNbCompleted), newLoalList[0].Cylinder.CLIQFCode, indirectGroupIDAccess, elementsToAppend);
                                        }
                                        elementsToAppend.Clear();
                                    }
                                    elementIter++;
                                }
                            }
                        }
                        // Flushes with the number of added UIDs in the first count and 0 removals.
                        CLIQAPI.Accesses.FlushDeltaLOAL(CLIQAPIPDPort.Key, (ushort)totalDeltaCount, 0);

                        // This ordering matches the ascending sort already done in
                        // GenerateDynamicKeyLOALList and the order CanUseDelta used, so both CRCs
                        // are built over lists laid out the same way.
                        List<LOALListItem> newLoalListNormalized = new List<LOALListItem>(newLoalList.OrderBy(element => element.Cylinder.CLIQGroupA == 0 ? element.Cylinder.CLIQGroupB : element.Cylinder.CLIQGroupA));
                        ushort crc = CalculateCrc(newLoalListNormalized);
                        int crcser = CLIQAPI.Accesses.DeltaLOALCRC((CLIQAPIPDPort.Key), crc);
                        // The key's answer to the CRC of the expected final list is checked after
                        // the delta writes. A result of 1 is treated as a failed write and thrown
                        // into the catch below.
                        if (crcser == 1)
                        {
                            throw new Exception();
                        }

                    }
                    else
                    {
                        if (!deltaListUse)
                        {
                            if (!silentMode)
                            {
                                progressActions.SetProgressViewText(ViewProgressTasks.ViewProgressTaskIDs.ApplyDKChanges, LanguageManager[StaticTexts.ActionLockchartApplyProgress3], "");
                            }

                            LogManager.LogTechnical(StaticTexts.ActionLockchartApplyOfflineDeltaFull);
                        }

                        // In the full path each entry of the new list advances the progress bar
                        // and records one SettingAccessProgrammed event for its cylinder and side.
                        int totalElements = newLoalList.Count;
                        for (int elementIterator = 0; elementIterator < totalElements; elementIterator++)
                        {
                            if (!silentMode)
                            {
                                progressActions.SetProgressViewTextAndProgressBarData(ViewProgressTasks.ViewProgressTaskIDs.ApplyDKChanges, string.Format(txtApplyCounterProgress, (elementIterator + 1).ToString(), totalElements), 0, totalElements, elementIterator + 1);
                            }

                            LOALListItem cylinder = newLoalList[elementIterator];

                            int indirectGroupIDAccess = cylinder.Cylinder.CLIQGroupA;
                            int indirectElementIDAccess = cylinder.Cylinder.CLIQUIDA;
                            if (cylinder.CylinderSide == LockchartAccessSide.B)
                            {
                                indirectGroupIDAccess = cylinder.Cylinder.CLIQGroupB;
                                indirectElementIDAccess = cylinder.Cylinder.CLIQUIDB;
                            }

                            eventActions.GenerateDynamicKeyAccessChangeEvent(dynamicKey, DateTime.Now, ProgramContext.Current.Authentication.AuthenticatedCKey, cylinder.Cylinder.ID, cylinder.CylinderSide, EventAccessChangeType.SettingAccessProgrammed);
                        }
                    }
                    // The progress bar is switched to its other mode before the database step,
                    // whose duration is not counted in steps.
                    if (!silentMode)
                    {
                        progressActions.SetProgressViewBarMode(ViewProgressTasks.ViewProgressTaskIDs.ApplyDKChanges, true, true);
                        progressActions.SetProgressViewText(ViewProgressTasks.ViewProgressTaskIDs.ApplyDKChanges, LanguageManager[StaticTexts.ActionLockchartApplyProgress4], "");
                    }
                    // The database step runs only after the key writes.
                    // needControllerConfiguration is set straight after it, so from here on the
                    // catch block will not run the database step a second time, even when this
                    // call failed.
                    bool databaseUpdated = ApplyDynamicKeyAccessesChangesDatabase(dynamicKey, silentMode);
                    needControllerConfiguration = true;
                    if (!databaseUpdated)
                    {
                        throw new Exception();
                    }
                    LogManager.LogTechnical(StaticTexts.ActionLockchartEndApplyOffline);
                    // The success parameter is added only on this path; the caller tests for it
                    // once the worker has finished.
                    ParameterManager.AddParameter(new ChangesAppliedToDynamicKeyParameter());
                    ServiceLocator.Current.GetService<IElectronicKeysService>().UpdateEntity(dynamicKey);
                    if (!silentMode)
                    {
                        progressActions.CloseViewProgress(ViewProgressTasks.ViewProgressTaskIDs.ApplyDKChanges);
                    }
                }
                catch (Exception e)
                {
                    // When the failure happened before the database step, that step still runs
                    // here and settles the pending states in the database. The write-failed error
                    // is then shown and logged.
                    if (!needControllerConfiguration)
                    {
                        bool result = ApplyDynamicKeyAccessesChangesDatabase(dynamicKey, silentMode);
                    }
                    MessageDialogManager.ShowError(LanguageManager[StaticTexts.MessageChartEditKeyKeyWriteFailed]);
                    LogManager.LogException(e);
                    if (!silentMode)
                    {
                        progressActions.CloseViewProgress(ViewProgressTasks.ViewProgressTaskIDs.ApplyDKChanges);
                    }
                    // The return leaves through the finally block, which calls CloseViewProgress
                    // again in non-silent mode.
                    return;
                }
                finally
                {
                    if (!silentMode)
                    {
                        progressActions.CloseViewProgress(ViewProgressTasks.ViewProgressTaskIDs.ApplyDKChanges);
                    }
                }
            }
        }


        /// <summary>
        /// Decides whether the key can be updated by delta. The firmware must be above 16.3: 16.4
        /// and 17.0 pass, while 16.3 and 15.9 do not. The method then rebuilds the list the key
        /// should hold now, which is the new list minus the added sides plus the removed ones,
        /// sorts it by group key, and asks the key to compare its CRC. Any non-zero answer means
        /// the lists differ and the full path is used. Finally, the delta is accepted only when the
        /// number of removals is below 90% of pageCounter.
        /// </summary>
        public bool CanUseDelta(ElectronicKey dynamicKey, ObservableCollection<LOALListItem> addLoalList, List<LOALListItem> addDeltaLoalList, List<LOALListItem> removeDeltaLoalList)
        {
            if ((dynamicKey.FirmwareVersion.Major > 16) || ((dynamicKey.FirmwareVersion.Major == 16) && dynamicKey.FirmwareVersion.Minor > 3))
            {
                List<LOALListItem> newLoalListToCheckCRC = new List<LOALListItem>(addLoalList);
                foreach (LOALListItem line in addDeltaLoalList)
                {
                    // Each addition is matched by cylinder ID and side. Remove takes out the first
                    // match only, and when nothing matches it returns false and changes nothing.
                    bool result = newLoalListToCheckCRC.Remove(newLoalListToCheckCRC.ToList().Find(el => (el.Cylinder.ID == line.Cylinder.ID) && ((el.CylinderSide == line.CylinderSide))));
                }
                foreach (LOALListItem line in removeDeltaLoalList)
                {
                    newLoalListToCheckCRC.Add(line);
                }
                newLoalListToCheckCRC = newLoalListToCheckCRC.OrderBy(element => element.Cylinder.CLIQGroupA == 0 ? element.Cylinder.CLIQGroupB : element.Cylinder.CLIQGroupA).ToList();
                ushort crc = CalculateCrc(newLoalListToCheckCRC);
                int crcser = CLIQAPI.Accesses.DeltaLOALCRC((CLIQAPIPDPort.Key), crc);
                if (crcser != 0)
                {
                    return false;
                }
                // Pages are read from 1 upward until ReadLOAL throws, and the exception ends the
                // loop. pageCounter ends one past the last page read without error; for example, 3
                // readable pages leave it at 4.
                ushort pageCounter = 1;
                while (true)
                {
                    try
                    {
                        CLIQAPIListInformation deltaInfo = ServiceLocator.Current.GetService<ElvoTor.CLIQApi.Interfaces.ICLIQAPIInformation>().ReadLOAL(CLIQAPIPDPort.Key, pageCounter);
                        pageCounter++;
                    }
                    catch (Exception ex)
                    {
                        break;
                    }
                }

                // With pageCounter 4 the limit is 3.6, so up to 3 removals allow the delta and 4
                // or more force the full path. The comparison is done in double arithmetic.
                if (removeDeltaLoalList.Count < (pageCounter * 0.9))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Computes a CRC-16 over a list in the layout the key is asked to check. Each entry adds
        /// the UID and then the group for its own side, each cast to short and turned into bytes by
        /// BitConverter in the machine's byte order. On a little-endian machine, UID 5 and group 3
        /// give the bytes 05 00 03 00. The cast keeps only the low 16 bits of larger values.
        /// </summary>
        private static ushort CalculateCrc(List<LOALListItem> list)
        {

            List<byte> dataToSend = new List<byte>();
            foreach (LOALListItem item in list)
            {
                if (item.CylinderSide == LockchartAccessSide.A)
                {
                    dataToSend.AddRange(BitConverter.GetBytes((short)item.Cylinder.CLIQUIDA));
                    dataToSend.AddRange(BitConverter.GetBytes((short)item.Cylinder.CLIQGroupA));
                }
                else
                {
                    dataToSend.AddRange(BitConverter.GetBytes((short)item.Cylinder.CLIQUIDB));
                    dataToSend.AddRange(BitConverter.GetBytes((short)item.Cylinder.CLIQGroupB));
                }
            }

            // The register is processed most significant bit first. Each byte is XORed into the
            // high byte, followed by eight shifts, with the polynomial XORed in whenever the top
            // bit was set before the shift. There is no reflection and no final XOR, so an empty
            // list returns the seed unchanged.
            const ushort polynomial = 0x1021;
            ushort crc = 0xFFFF;
            foreach (byte b in dataToSend)
            {
                crc ^= (ushort)(b << 8);
                for (int i = 0; i < 8; i++)
                {
                    if ((crc & 0x8000) != 0)
                        crc = (ushort)((crc << 1) ^ polynomial);
                    else
                        crc <<= 1;
                }
            }
            return crc;
        }

        /// <summary>
        /// Walks the selected rectangle of the lockchart grid cell by cell, with a cylinder row and
        /// a key, key line or key group column for each cell. It filters out cells that cannot
        /// change and passes the rest to the matching transition. Cells refused for C-Key
        /// permission, or left without full CLIQ programming, raise one shared flag that is
        /// reported once at the end.
        /// </summary>
        void AutofillAccessesThreadFunction()
        {
            // The parameter must already have been added, normally by the dialog before
            // AutofillAccesses; all grid bounds and requested types are read from it.
            LockchartAutoFillAccessesResultParameter autofillParameter = ParameterManager.GetParameter<LockchartAutoFillAccessesResultParameter>();

            int initialXPoint = autofillParameter.InitialXPoint;
            int initialYPoint = autofillParameter.InitialYPoint;
            int finalXPoint = autofillParameter.FinalXPoint;
            int finalYPoint = autofillParameter.FinalYPoint;

            // verticalItems starts from HorizontalItems and horizontalItems from VerticalItems.
            // The flipped branch below reverses this and swaps the bounds as well. In both cases i
            // indexes verticalItems, which must hold cylinder entries, and y indexes
            // horizontalItems, which holds key entries.
            ObservableCollection<Object> verticalItems = autofillParameter.HorizontalItems;
            ObservableCollection<Object> horizontalItems = autofillParameter.VerticalItems;

            // IsEditModeDynamicKeys chooses the dynamic-key transition and the edit-mode sets in
            // CheckIfSetOrConditionCanBeSatisfied, and it stops the run at the first key line.
            bool editingMode = autofillParameter.IsEditModeDynamicKeys;

            AccessType singleAccessType = autofillParameter.SimpleAccessType;
            AccessType doubleAccessAType = autofillParameter.DoubleAccessAType;
            AccessType doubleAccessBType = autofillParameter.DoubleAccessBType;

            bool flipped = ServiceLocator.Current.GetService<IUserConfigurationService>().UserConfiguration.Lockchart.Flipped;

            LockchartAccessSide accessSide = LockchartAccessSide.None;

            Cylinder cylinder;
            ElectronicKey electronicKey;

            string txtApplyProgress;
            bool messageShowed = false;
            // Computed before any swap; the product is the same either way. Example: X from 2 to 4
            // and Y from 0 to 1 give 3 × 2 = 6 steps.
            int totalSteps = (finalXPoint + 1 - initialXPoint) * (finalYPoint + 1 - initialYPoint);
            int steps = 0;

            LockchartAccessesElectronicKeyForCylinderEditModeTransition accessesElectronicKeyForCylinderTransition = new LockchartAccessesElectronicKeyForCylinderEditModeTransition();

            IAccessesService accessesService = ServiceLocator.Current.GetService<IAccessesService>();

            try
            {
                progressActions.SetProgressViewBarMode(ViewProgressTasks.ViewProgressTaskIDs.AutofillChangingAccesses, true, false);
                progressActions.SetProgressViewProgressBarData(ViewProgressTasks.ViewProgressTaskIDs.AutofillChangingAccesses, 0, totalSteps, 0);
                txtApplyProgress = LanguageManager[StaticTexts.ActionLockchartAutofillChangingAccessesCounter];
                // When the user configuration marks the chart as flipped, both item lists and the
                // X/Y bounds are swapped.
                if (flipped)
                {
                    //swap internal
                    verticalItems = autofillParameter.VerticalItems;
                    horizontalItems = autofillParameter.HorizontalItems;
                    initialXPoint = autofillParameter.InitialYPoint;
                    initialYPoint = autofillParameter.InitialXPoint;
                    finalXPoint = autofillParameter.FinalYPoint;
                    finalYPoint = autofillParameter.FinalXPoint;
                }
                for (int i = initialXPoint; i <= finalXPoint; i++)
                {
                    for (int y = initialYPoint; y <= finalYPoint; y++)
                    {
                        steps++;

                        string progressString = string.Format(txtApplyProgress, steps, totalSteps);
                        progressActions.SetProgressViewTextAndProgressBarData(ViewProgressTasks.ViewProgressTaskIDs.AutofillChangingAccesses, 
                            progressString, 0, totalSteps, steps);

                        // Cylinder group rows are skipped, and any other row is cast to the
                        // cylinder adapter. Only cylinders InStock or Installed are processed. The
                        // step counter has already advanced, so skipped cells still count toward
                        // the progress bar.
                        if (verticalItems[i] is CylinderListItemCylinderGroupAdapter) { continue; }
                        cylinder = (verticalItems[i] as CylinderListItemCylinderAdapter).UnderlyingCylinder;
                        if ((cylinder.Status != CylinderStatus.InStock) && (cylinder.Status != CylinderStatus.Installed)) { continue; }
                        if (horizontalItems[y] is KeyListItemKeyLineAdapter)
                        {
                            if (editingMode)
                            {
                                // In dynamic-key edit mode, the first key line ends the whole
                                // autofill. The finally block still shows any pending message and
                                // closes the progress view.
                                return;
                            }
                            KeyLine keyLine = (horizontalItems[y] as KeyListItemKeyLineAdapter).UnderlyingKeyLine;
                            // Key lines change only when both the cylinder and the key line were
                            // created manually. The checks below skip Plus requests where the key
                            // line already has an access to this cylinder and Minus requests where
                            // it has none. For mechanical cylinders a None request is also
                            // skipped. A double-electronic cylinder is skipped when either its A
                            // or its B request fails its check.
                            if (cylinder.CreationMode != CylinderCreationMode.Manually) { continue; }
                            if (keyLine.CreationMode != KeyCreationMode.Manually) { continue; }
                            AccessTypes keyLineAccessTypes = accessesService.GetAccessesByID(keyLine.IDSystem, AccessesKeyType.KeyLine, keyLine.ID).GetAccess(cylinder.AccessesIndex);
                            if (new CylinderUtils().IsSingleElectronic(cylinder))
                            {
                                if (singleAccessType == AccessType.Plus)
                                {
                                    if (!keyLineAccessTypes.IsEmpty()) { continue; }
                                }
                                if (singleAccessType == AccessType.Minus)
                                {
                                    if (keyLineAccessTypes.IsEmpty()) { continue; }
                                }
                            }
                            if (new CylinderUtils().IsDoubleElectronic(cylinder))
                            {
                                if (doubleAccessAType == AccessType.Plus)
                                {
                                    if (!keyLineAccessTypes.IsEmpty()) { continue; }
                                }
                                if (doubleAccessAType == AccessType.Minus)
                                {
                                    if (keyLineAccessTypes.IsEmpty()) { continue; }
                                }
                                if (doubleAccessBType == AccessType.Plus)
                                {
                                    if (!keyLineAccessTypes.IsEmpty()) { continue; }
                                }
                                if (doubleAccessBType == AccessType.Minus)
                                {
                                    if (keyLineAccessTypes.IsEmpty()) { continue; }
                                }
                            }
                            if (new CylinderUtils().IsMechanical(cylinder))
                            {
                                if (singleAccessType == AccessType.Plus)
                                {
                                    if (!keyLineAccessTypes.IsEmpty()) { continue; }
                                }
                                if (singleAccessType == AccessType.Minus)
                                {
                                    if (keyLineAccessTypes.IsEmpty()) { continue; }
                                }
                                if (singleAccessType == AccessType.None)
                                {
                                    continue;
                                }
                            }
                            ApplyAccessTypeByKeyLine(keyLine, cylinder);
                        }
                        if (horizontalItems[y] is KeyListItemElectronicKeyAdapter)
                        {
                            electronicKey = (horizontalItems[y] as KeyListItemElectronicKeyAdapter).UnderlyingElectronicKey;
                            // Electronic keys are processed only when InStock or HandedOut. Their
                            // accesses are loaded with the current system's ID, and the pair for
                            // this cylinder is passed to the condition check.
                            if ((electronicKey.Status != KeyStatus.InStock) && (electronicKey.Status != KeyStatus.HandedOut)) { continue; }
                            Accesses ElectronicKeyAccess = accessesService.GetAccessesByID(ProgramContext.Current.System.CurrentSystem.ID, AccessesKeyType.ElectronicKey, electronicKey.ID);
                            AccessTypes currentElectronicKeyAccessTypes = ElectronicKeyAccess.GetAccess(cylinder.AccessesIndex);
                            // A single-electronic cylinder is handled on the side given by its
                            // type. A side the C-Key may not change raises the message flag and is
                            // left alone. Otherwise the side changes only when the request passes
                            // CheckIfSetOrConditionCanBeSatisfied.
                            if (new CylinderUtils().IsSingleElectronic(cylinder))
                            {
                                accessSide = GetAccessSideFromKey(cylinder);
                                if (!CheckIfCKeyCanSetAccess(ProgramContext.Current.Authentication.AuthenticatedCKey, cylinder, accessSide, true))
                                {
                                    messageShowed = true;
                                }
                                else if (CheckIfSetOrConditionCanBeSatisfied(editingMode, true, ElectronicKeyAccess, accessSide, currentElectronicKeyAccessTypes, singleAccessType, doubleAccessAType, doubleAccessBType))
                                {
                                    ApplyAccessTypeByElectronicKey(editingMode, electronicKey, cylinder, accessSide, ref messageShowed);
                                }
                            }
                            // A double-electronic cylinder is handled on A and then B separately.
                            // Each side has its own permission check and its own request type, so
                            // one side may change while the other is refused.
                            if (new CylinderUtils().IsDoubleElectronic(cylinder))
                            {
                                if (!CheckIfCKeyCanSetAccess(ProgramContext.Current.Authentication.AuthenticatedCKey, cylinder, LockchartAccessSide.A, true))
                                {
                                    messageShowed = true;
                                }
                                else if (CheckIfSetOrConditionCanBeSatisfied(editingMode, false, ElectronicKeyAccess, LockchartAccessSide.A, currentElectronicKeyAccessTypes, singleAccessType, doubleAccessAType, doubleAccessBType))
                                {
                                    ApplyAccessTypeByElectronicKey(editingMode, electronicKey, cylinder, LockchartAccessSide.A, ref messageShowed);
                                }
                                if (!CheckIfCKeyCanSetAccess(ProgramContext.Current.Authentication.AuthenticatedCKey, cylinder, LockchartAccessSide.B, true))
                                {
                                    messageShowed = true;
                                }
                                else if (CheckIfSetOrConditionCanBeSatisfied(editingMode, false, ElectronicKeyAccess, LockchartAccessSide.B, currentElectronicKeyAccessTypes, singleAccessType, doubleAccessAType, doubleAccessBType))
                                {
                                    ApplyAccessTypeByElectronicKey(editingMode, electronicKey, cylinder, LockchartAccessSide.B, ref messageShowed);
                                }
                            }
                        }
                        // Key groups follow the same rules as electronic keys, except that there
                        // is no status filter and their accesses are loaded by the group's ID.
                        if (horizontalItems[y] is KeyListItemKeyGroupAdapter)
                        {
                            KeyGroup keyGroup = (horizontalItems[y] as KeyListItemKeyGroupAdapter).UnderlyingKeyGroup;
                            
                            Accesses keyGroupAccesses = accessesService.GetAccessesByID(ProgramContext.Current.System.CurrentSystem.ID, AccessesKeyType.KeyGroup, keyGroup.ID);
                            AccessTypes keyGroupAccessType = keyGroupAccesses.GetAccess(cylinder.AccessesIndex);

                            if (new CylinderUtils().IsSingleElectronic(cylinder))
                            {
                                accessSide = GetAccessSideFromKey(cylinder);

                                if (!CheckIfCKeyCanSetAccess(ProgramContext.Current.Authentication.AuthenticatedCKey, cylinder, accessSide, true))
                                {
                                    messageShowed = true;
                                }
                                else if (CheckIfSetOrConditionCanBeSatisfied(editingMode, true, keyGroupAccesses, accessSide, keyGroupAccessType, singleAccessType, doubleAccessAType, doubleAccessBType))
                                {
                                    ApplyAccessTypeByKeyGroup(keyGroup, cylinder, accessSide, ref messageShowed);
                                }
                            }
                            if (new CylinderUtils().IsDoubleElectronic(cylinder))
                            {
                                if (!CheckIfCKeyCanSetAccess(ProgramContext.Current.Authentication.AuthenticatedCKey, cylinder, LockchartAccessSide.A, true))
                                {
                                    messageShowed = true;
                                }
                                else if (CheckIfSetOrConditionCanBeSatisfied(editingMode, false, keyGroupAccesses, LockchartAccessSide.A, keyGroupAccessType, singleAccessType, doubleAccessAType, doubleAccessBType))
                                {
                                    ApplyAccessTypeByKeyGroup(keyGroup, cylinder, LockchartAccessSide.A, ref messageShowed);
                                }
                                if (!CheckIfCKeyCanSetAccess(ProgramContext.Current.Authentication.AuthenticatedCKey, cylinder, LockchartAccessSide.B, true))
                                {
                                    messageShowed = true;
                                }
                                else if (CheckIfSetOrConditionCanBeSatisfied(editingMode, false, keyGroupAccesses, LockchartAccessSide.B, keyGroupAccessType, singleAccessType, doubleAccessAType, doubleAccessBType))
                                {
                                    ApplyAccessTypeByKeyGroup(keyGroup, cylinder, LockchartAccessSide.B, ref messageShowed);
                                }
                            }

                        }

                    }
                }
            }
            catch (Exception e)
            {
                // Any exception ends the walk and is passed to the progress view under the
                // AutofillAddDynamicKeyAccesses task ID. Cells already changed stay changed.
                progressActions.ThrowProgressException(ViewProgressTasks.ViewProgressTaskIDs.AutofillAddDynamicKeyAccesses, e);
            }
            finally
            {
                // One information message covers every refused or incomplete cell. It is shown
                // after the walk whether the walk finished, returned early or failed.
                if (messageShowed)
                {
                    MessageDialogManager.ShowInformation(LanguageManager[StaticTexts.ActionLockchartAutofillChangingAccessesNoChange]);
                }
                progressActions.CloseViewProgress(ViewProgressTasks.ViewProgressTaskIDs.AutofillChangingAccesses);
            }

        }

        /// <summary>
        /// Support login and Master C-Keys may change any side. Otherwise a side is refused only
        /// when the current authentication's C-Key accesses for this cylinder index and side are
        /// CKeyOFF, and every other value allows it. skipMessage suppresses the dialog; every call
        /// in this class passes true and reports through the autofill flag instead.
        /// </summary>
        bool CheckIfCKeyCanSetAccess(CKey authenticatedCKey, Cylinder cylinder, LockchartAccessSide accessSide, bool skipMessage)
        {
            // authenticatedCKey is read only after the support check, so it may be null only in
            // support mode.
            if (ProgramContext.Current.LoginMode == LoginMode.Support)
            {
                return true;
            }
            if (authenticatedCKey.Type == CKeyType.Master)
            {
                return true;
            }
            if (ProgramContext.Current.Authentication.CKeyAccesses.GetAccess(cylinder.AccessesIndex, accessSide) == AccessType.CKeyOFF)
            {
                if (!skipMessage)
                {
                    MessageDialogManager.ShowInformation(LanguageManager[StaticTexts.MessageCKeyInsufficientPermissions]);
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// Runs the autofill worker directly on the calling thread, without the ShowProgressView
        /// call that AutofillAccesses makes first.
        /// </summary>
        void AutofillAccessesFunction()
        {
            AutofillAccessesThreadFunction();
        }
    }
}
