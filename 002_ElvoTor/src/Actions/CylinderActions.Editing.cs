/*
 * Implements the cylinder editing commands: marking a cylinder lost, returning it to stock,
 * creating one or many cylinders, and deleting one. Each command follows the same path: confirm
 * with the user where needed, then change the database and the in-memory caches inside a
 * transaction scope, then record a status or creation event and a business log entry, then
 * broadcast a message so open views refresh. Creation and deletion keep a single position sequence
 * shared by cylinders and groups, shifting later positions in both the database and memory. When a
 * group's membership changes, each access record's entry at the group's accesses index is
 * recomputed from the entries of the group's cylinders.
 */
using ElvoTor.Utils.Cylinders;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Linq.Expressions;

using ElvoTor.Types.Cylinders;
using ElvoTor.Types.Accesses;

using ElvoTor.Actions.Base;
using ElvoTor.Actions.Interfaces;

using ElvoTor.Services.Interfaces;

using ElvoTor.DataModel;
using ElvoTor.DataModel.SubModel.Accesses;
using ElvoTor.DataModel.Lists.CylinderList;

using ElvoTor.Managers.Logs.Types;
using ElvoTor.Managers.Logs.LogBusinessMessages.Cylinders;
using ElvoTor.Managers.Logs.LogBusinessDataModel;
using ElvoTor.Managers.MessageDialogs.Types;

using ElvoTor.Messages.Cylinders;
using ElvoTor.Messages.CylinderGroups;


using ElvoTor.Context;

using ElvoTor.Utils.DependencyInjection;

using ElvoTor.CLIQ.CLIQObjects;

using ElvoTor.Parameters.Cylinders;
using ElvoTor.Parameters.KeyBrokenLost;

using ElvoTor.Managers;

using ElvoTor.UIModel.ViewProgressTasks;

using ElvoTor.Views.Cylinders;
using ElvoTor.Views.KeyBrokenLost;



namespace ElvoTor.Actions
{
    public partial class CylinderActions : ActionsBase, ICylinderActions
    {
        /// <summary>
        /// Moves a cylinder to the Lost status after the user confirms it, refusing while jobs are
        /// pending and optionally deleting its planned jobs. Any unexpected exception is logged and
        /// reported through an information dialog, not rethrown.
        /// </summary>
        public void MarkAsLost(Cylinder cylinder)
        {
            try
            {
                LogManager.LogTechnical("Starting (CylinderActions->MarkAsLost)");

                // Anything other than Yes, including closing the dialog, ends the command before
                // any check or change is made.
                if (MessageDialogManager.ShowQuestion_No_Yes(LanguageManager["MarkAsLostAnswer"]) != MessageDialogButtonType.Yes)
                {
                    return;
                }

                // Pending jobs block the operation outright, while planned jobs only lead to a
                // further question below.
                if (CylinderJobsService.AreTherePendingJobsForCylinder(cylinder.IDSystem, cylinder.ID, null))
                {
                    LogManager.LogTechnical("There are pending jobs for this cylinder, operation canceled!");
                    MessageDialogManager.ShowInformation(LanguageManager["CylinderHasPendingJobs"]);
                    return;
                }

                // Set only when the user answers Yes to the planned-jobs question; it is read
                // later inside the transaction.
                bool delete = false;

                if (CylinderJobsService.AreTherePlannedJobsForCylinder(cylinder.IDSystem, cylinder.ID, null))
                {
                    // The three answers lead to three outcomes: Yes marks the cylinder lost and
                    // deletes its planned jobs, No marks it lost and keeps the jobs, and Cancel
                    // ends the command with nothing changed.
                    var plannedJobAnswer = MessageDialogManager.ShowQuestion_No_Cancel_Yes(LanguageManager["MarkAsLostWithDeviceJobs"]);

                    if (plannedJobAnswer == MessageDialogButtonType.Yes)
                    {
                        delete = true;
                        LogManager.LogTechnical("The answer is YES!");
                    }

                    if (plannedJobAnswer == MessageDialogButtonType.Cancel)
                    {
                        LogManager.LogTechnical("Ending (CylinderActions->MarkAsLost)");
                        return;
                    }
                }

                // The notes dialog is expected to leave a BrokenLostNotesParameter with
                // ParameterManager; the returned view object itself is not used.
                var view = ViewManager.ShowViewDialog<ViewBrokenLostNotes>("/CalteBex;component/Views/KeyBrokenLost/ViewBrokenLostNotes.xaml");

                // Without a notes parameter the command stops quietly, before the transaction and
                // without any message.
                if (!ParameterManager.ExistsParameter<BrokenLostNotesParameter>()) return;

                var parameter = ParameterManager.GetParameter<BrokenLostNotesParameter>();

                // Writes the status history row, the status change on the cylinder, and the
                // optional planned-job deletion inside one scope.
                using (DatabaseManager.GenerateTransactionScope())
                {
                    // The history entry is written before the cylinder's Status is overwritten,
                    // and it carries the notes the user typed.
                    ServiceLocator.Current.GetService<IStatusChangedActions>().AddStatusChange(cylinder, DateTime.Now, CylinderStatus.Lost, parameter.Notes);

                    cylinder.Status = CylinderStatus.Lost;
                    ServiceLocator.Current.GetService<ICylindersService>().UpdateCylinder(cylinder);

                    LogManager.LogTechnical("Cylinder's status was updated");

                    // A failure while deleting planned jobs is caught here, so the status change
                    // made just above stays in place and the command goes on to the event and log
                    // steps; the user sees a separate error for the jobs.
                    if (delete)
                    {
                        try
                        {
                            ServiceLocator.Current.GetService<IJobActions>().DeletePlannedJobsForCylinder(cylinder);
                        }
                        catch (Exception ex)
                        {
                            LogManager.LogTechnical("There was an error deleting planned jobs.");
                            LogManager.LogException(ex);
                            MessageDialogManager.ShowError(LanguageManager["ErrorDeletingPlannedJobs"]);
                        }
                    }
                }
                
                // The event is created after the transaction block ends, using the same notes and
                // the authenticated user's key.
                ServiceLocator.Current.GetService<IEventActions>().GenerateCylinderStatusChangeEvent(cylinder, DateTime.Now, ProgramContext.Current.Authentication.AuthenticatedCKey, parameter.Notes);

                // Electronic cylinders are identified in the business log by their CLIQ identity:
                // the configured AA code, system number, FCode, group A/B and UID A/B. Other
                // cylinders are identified by system number, name and marking.
                if (new CylinderUtils().IsElectronic(cylinder))
                {
                    LogManager.LogBusiness(new LogBusinessSetCylinderAsLostMessage(LogManager.GetCurrentUserInformation(),
                                                                                   ProgramContext.Current.System.CurrentSystem.SystemNumber,
                                                                                   "Electronic cylinder was set as 'LOST' manually",
                                                                                   LogBusinessEntityType.Cylinder,
                                                                                   new LogBusinessCLIQEntityIDInformation(
                                                                                       ServiceLocator.Current.GetService<IConfigurationService>().Configuration.AACode.ToLogBusiness(),
                                                                                       ProgramContext.Current.System.CurrentSystem.SystemNumber,
                                                                                       FCode.FromCLIQAPIFCode(cylinder.CLIQFCode).ToLogBusiness(),
                                                                                       cylinder.CLIQGroupA, cylinder.CLIQGroupB,
                                                                                       cylinder.CLIQUIDA, cylinder.CLIQUIDB)));
                }
                else
                {
                    LogManager.LogBusiness(new LogBusinessSetCylinderAsLostMessage(LogManager.GetCurrentUserInformation(),
                                                                                   ProgramContext.Current.System.CurrentSystem.SystemNumber,
                                                                                   "Electronic cylinder was set as 'LOST' manually",
                                                                                   LogBusinessEntityType.Cylinder,
                                                                                   new LogBusinessMechanicalEntityIDInformation(
                                                                                       ProgramContext.Current.System.CurrentSystem.SystemNumber,
                                                                                       cylinder.Name,
                                                                                       cylinder.Marking)));
                }

                MessageDialogManager.ShowInformation(LanguageManager["MarkAsLostDone"]);
                // Broadcast last, after the success dialog, so listeners refresh the cylinder with
                // its new Lost status.
                MessageManager.Send<CylinderUpdatedMessage>(new CylinderUpdatedMessage(cylinder));
            }
            catch (Exception ex)
            {
                // Exceptions thrown from the transaction, the event or the logging all end here;
                // the user is told the operation failed.
                LogManager.LogException(ex);
                MessageDialogManager.ShowInformation(LanguageManager["MarkAsLostFailed"]);
            }
        }

        /// <summary>
        /// Puts a cylinder back to the InStock status after confirmation and notes entry. It
        /// follows the same steps as MarkAsLost but without any job checks.
        /// </summary>
        public void ReturnToSystem(Cylinder cylinder)
        {
            try
            {
                LogManager.LogTechnical("Starting (CylinderActions->ReturnToSystem)");
                // Declared outside the transaction block because the notes are read again after
                // the scope, for the status change event.
                BrokenLostNotesParameter parameter = null;

                // Any answer but Yes ends the command with nothing changed.
                if (MessageDialogManager.ShowQuestion_No_Yes(LanguageManager["ReturnToSystemAnswer"]) != MessageDialogButtonType.Yes)
                {
                    LogManager.LogTechnical("Ending (CylinderActions->ReturnToSystem)");
                    return;
                }

                LogManager.LogTechnical("Generating ViewBrokenLostNotes");
                var view = ViewManager.ShowViewDialog<ViewBrokenLostNotes>("/CalteBex;component/Views/KeyBrokenLost/ViewBrokenLostNotes.xaml");

                // If the notes dialog leaves no parameter, the command ends without changing the
                // cylinder.
                if (!ParameterManager.ExistsParameter<BrokenLostNotesParameter>())
                {
                    LogManager.LogTechnical("Ending (CylinderActions->ReturnToSystem)");
                    return;
                }

                // The status history row and the status update are written together inside this
                // scope.
                using (DatabaseManager.GenerateTransactionScope())
                {
                    parameter = ParameterManager.GetParameter<BrokenLostNotesParameter>();

                    // The history row is written before Status changes, with InStock as the new
                    // status.
                    ServiceLocator.Current.GetService<IStatusChangedActions>().AddStatusChange(cylinder, DateTime.Now, CylinderStatus.InStock, parameter.Notes);

                    cylinder.Status = CylinderStatus.InStock;
                    ServiceLocator.Current.GetService<ICylindersService>().UpdateCylinder(cylinder);
                    LogManager.LogTechnical("Cylinder's status was updated");
                }

                // This runs only when the transaction block completed without an exception, so
                // parameter has been assigned here.
                ServiceLocator.Current.GetService<IEventActions>().GenerateCylinderStatusChangeEvent(cylinder, DateTime.Now, ProgramContext.Current.Authentication.AuthenticatedCKey, parameter.Notes);
                
                // Chooses the log identity as in MarkAsLost: CLIQ identifiers for electronic
                // cylinders, and name and marking for the rest.
                if (new CylinderUtils().IsElectronic(cylinder))
                {
                    LogManager.LogBusiness(new LogBusinessReturnCylinderMessage(LogManager.GetCurrentUserInformation(),
                                                                                ProgramContext.Current.System.CurrentSystem.SystemNumber,
                                                                                "Electronic cylinder was returned to system manually",
                                                                                LogBusinessEntityType.Cylinder,
                                                                                new LogBusinessCLIQEntityIDInformation(
                                                                                    ServiceLocator.Current.GetService<IConfigurationService>().Configuration.AACode.ToLogBusiness(),
                                                                                    ProgramContext.Current.System.CurrentSystem.SystemNumber,
                                                                                    FCode.FromCLIQAPIFCode(cylinder.CLIQFCode).ToLogBusiness(),
                                                                                    cylinder.CLIQGroupA, cylinder.CLIQGroupB,
                                                                                    cylinder.CLIQUIDA, cylinder.CLIQUIDB)));
                }
                else
                {
                    LogManager.LogBusiness(new LogBusinessReturnCylinderMessage(LogManager.GetCurrentUserInformation(),
                                                                                ProgramContext.Current.System.CurrentSystem.SystemNumber,
                                                                                "Electronic cylinder was returned to system manually",
                                                                                LogBusinessEntityType.Cylinder,
                                                                                new LogBusinessMechanicalEntityIDInformation(
                                                                                    ProgramContext.Current.System.CurrentSystem.SystemNumber,
                                                                                    cylinder.Name,
                                                                                    cylinder.Marking)));
                }

                MessageDialogManager.ShowInformation(LanguageManager["ReturnToSystemDone"]);
                // Listeners are told the cylinder changed so lists can show it back in stock.
                MessageManager.Send<CylinderUpdatedMessage>(new CylinderUpdatedMessage(cylinder));
            }
            catch (Exception ex)
            {
                LogManager.LogException(ex);
                MessageDialogManager.ShowInformation(LanguageManager["ReturnToSystemFailed"]);
            }
        }

        /// <summary>
        /// Creates one manually entered cylinder, either ungrouped or appended to the end of
        /// cylinderGroup. A null group or a group with ID 0 means no group. Failures are logged and
        /// shown as an error dialog.
        /// </summary>
        public void CreateCylinder(Cylinder cylinder, CylinderGroup cylinderGroup)
        {
            LogManager.LogTechnical("Starting (CylinderActions->CreateCylinder)");

            try
            {
                // All counter, position and group changes are made inside this scope; scope may be
                // null, which the ?.Complete call below allows for.
                using (var scope = DatabaseManager.GenerateAsyncTransactionScope())
                {
                    var serviceCylinders = ServiceLocator.Current.GetService<ICylindersService>();
                    var serviceGroups = ServiceLocator.Current.GetService<ICylinderGroupsService>();

                    // The fields set here overwrite whatever the caller put in CreationMode,
                    // IDSystem, ID, Status, AccessesIndex and Position.
                    cylinder.CreationMode = CylinderCreationMode.Manually;

                    cylinder.IDSystem = ProgramContext.Current.System.CurrentSystem.ID;

                    LogManager.LogTechnical("CreateCylinder: Preparing cylinder");

                    // Get and update the ID in the system counters
                    var serviceCounters = ServiceLocator.Current.GetService<ISystemCountersService>();
                    // The new ID and the accesses index both come from the per-system counters, so
                    // every cylinder gets a fresh slot in the accesses data.
                    int idCylinder = serviceCounters.GetNextIDCylinder(cylinder.IDSystem);

                    cylinder.ID = idCylinder;

                    cylinder.Status = CylinderStatus.InStock;

                    cylinder.AccessesIndex = serviceCounters.GetNextCylinderAccessesIndex(cylinder.IDSystem);

                    // Provisional position used only for the initial insert; both branches below
                    // replace it.
                    cylinder.Position = (serviceCylinders.GetUngroupedCylinders(cylinder.IDSystem).Count) + 10000;

                    LogManager.LogTechnical("CreateCylinder: Creating cylinder entity");

                    serviceCylinders.CreateCylinder(cylinder);

                    LogManager.LogTechnical("CreateCylinder: Reloading memory of system counters");
                    // Refreshes the in-memory counters so the next call to GetNextIDCylinder or
                    // GetNextCylinderAccessesIndex sees the values just consumed.
                    serviceCounters.UpdateSystemCounters();

                    if (cylinderGroup != null && cylinderGroup.ID != 0)
                    {
                        // The new cylinder goes directly after the group's last member. For
                        // example, a group at Position 20 with CylinderQty 3 puts the new cylinder
                        // at 24, and the cylinders and groups from 24 onward are moved by one
                        // before it takes that position.
                        int position = cylinderGroup.Position + cylinderGroup.CylinderQty + 1;
                        cylinder.IDCylinderGroup = cylinderGroup.ID;

                        // Cylinders and groups share one position sequence, so both are shifted,
                        // in the database and in the in-memory lists, to keep the two copies in
                        // step.
                        serviceCylinders.MoveCylinderPositionsInDB(cylinder.IDSystem, position, count: 1);
                        serviceCylinders.MoveCylinderPositionsInMemory(cylinder.IDSystem, position, count: 1);

                        serviceGroups.MoveCylinderGroupPositionsInDB(cylinder.IDSystem, position, count: 1);
                        serviceGroups.MoveCylinderGroupPositionsInMemory(cylinder.IDSystem, position, count: 1);
                        // Assigned after the shifts, so the new cylinder ends up in the slot the
                        // shifts freed.
                        cylinder.Position = position;

                        // Moves the cylinder from parent 0 (ungrouped) into the group.
                        serviceCylinders.ChangeParentCylinderGroup(cylinder.IDSystem, cylinder, 0, cylinderGroup.ID);
                        // Incrementing CylinderQty keeps the next insertion into this group placed
                        // after this cylinder.
                        cylinderGroup.CylinderQty++;
                        serviceGroups.UpdateCylinderGroup(cylinderGroup);

                        // The same routine UpdateCylinder uses, called with isNewManually true
                        // because the cylinder is in a group.
                        UpdateCylinderInternally(cylinder, true, false);
                    }
                    else
                    {
                        // Ungrouped cylinders go at the end of the shared sequence: the number of
                        // cylinders in the system plus the number of groups.
                        cylinder.Position = (serviceCylinders.GetCylindersBySystem(cylinder.IDSystem).Count) + (serviceGroups.CountCylinderGroups(cylinder.IDSystem));
                        UpdateCylinderInternally(cylinder, false, false);
                    }

                    // Completing the scope commits the work; an exception before this point leaves
                    // it uncompleted.
                    scope?.Complete();
                }

                LogManager.LogTechnical("CreateCylinder: Sending notification message");
                // Sent only after the transaction block, so listeners react to data that has
                // already been stored.
                MessageManager.Send<CylinderCreatedMessage>(new CylinderCreatedMessage(cylinder));

                // Records a creation event for the cylinder with the current time and the
                // authenticated user's key.
                ServiceLocator.Current.GetService<IEventActions>().GenerateCylinderImportCreationEvent(cylinder, DateTime.Now, ProgramContext.Current.Authentication.AuthenticatedCKey);

                // The business log always uses the mechanical identity (name and marking) for
                // manually created cylinders.
                LogManager.LogBusiness(new LogBusinessCreateManuallyCylinderMessage(LogManager.GetCurrentUserInformation(),
                                                                                    ProgramContext.Current.System.CurrentSystem.SystemNumber,
                                                                                    "New mechanical cylinder was created manually",
                                                                                    LogBusinessEntityType.Cylinder,
                                                                                    new LogBusinessMechanicalEntityIDInformation(
                                                                                        ProgramContext.Current.System.CurrentSystem.SystemNumber,
                                                                                        cylinder.Name,
                                                                                        cylinder.Marking)));

                MessageDialogManager.ShowInformation(LanguageManager["CylinderCreatedDone"]);
            }
            catch (Exception ex)
            {
                LogManager.LogException(ex);

                LogManager.LogTechnical("CreateCylinder: Showing error window");
                MessageDialogManager.ShowError(LanguageManager["CylinderCreatedFail"]);
            }
        }

        /// <summary>
        /// Deletes a cylinder shown in a list, then fixes group membership, the group's access
        /// entries and the shared positions. showMessage false skips both the confirmation and the
        /// success dialog, for batch callers; updateGroup false suppresses the group refresh
        /// message.
        /// </summary>
        public void DeleteCylinder(CylinderListItemCylinderAdapter cylinder, bool showMessage = true, bool updateGroup = true)
        {
            LogManager.LogTechnical("Starting (CylinderActions->DeleteCylinder)");

            // The question is asked only when showMessage is true, so a silent call deletes
            // without asking.
            if (showMessage && MessageDialogManager.ShowQuestion_No_Yes(LanguageManager["DeleteCylinderQuestion"]) != MessageDialogButtonType.Yes)
            {
                return;
            }

            try
            {
                using (DatabaseManager.GenerateTransactionScope())
                {
                    LogManager.LogTechnical("DeleteCylinder: Deleting entity in the database");

                    // Removes the cylinder through the cylinders service before calling the
                    // overload on the next line.
                    ServiceLocator.Current.GetService<ICylindersService>().DeleteCylinder(cylinder.UnderlyingCylinder);

                    // If the overload returns false, the method leaves here, before any group,
                    // position, event or log work.
                    if (!DeleteCylinder(cylinder.UnderlyingCylinder)) return;

                    // IDCylinderGroup 0 means the cylinder was ungrouped, so no group bookkeeping
                    // is needed.
                    if (cylinder.UnderlyingCylinder.IDCylinderGroup != 0)
                    {
                        CylinderGroup cylinderGroup = ServiceLocator.Current.GetService<ICylinderGroupsService>().GetCylinderGroupByID(cylinder.IDSystem, cylinder.UnderlyingCylinder.IDCylinderGroup);
                        // Keeps the group's member count in step with its remaining cylinders,
                        // since later insertions use Position + CylinderQty.
                        cylinderGroup.CylinderQty--;
                        ServiceLocator.Current.GetService<ICylinderGroupsService>().UpdateCylinderGroup(cylinderGroup);

                        var AccessesService = ServiceLocator.Current.GetService<IAccessesService>();
                        var accesses = AccessesService.GetAccessesBySystem(ProgramContext.Current.System.CurrentSystem.ID);
                        // The group's cylinder list is read after the deletion, so the
                        // recomputation below covers only the cylinders that remain.
                        var cylinders = ServiceLocator.Current.GetService<ICylindersService>().GetCylindersByCylinderGroup(cylinderGroup);
                        int accessCount = accesses.Count;
                        int cylinderCount = cylinders.Count;

                        // For each access record, the group's own entry becomes Nullify when any
                        // remaining member has an empty entry, and empty when every member has
                        // one. If the group has no members left, the flag stays false and the
                        // entry becomes empty.
                        for (int i = 0; i < accessCount; i++)
                        {
                            Accesses currentAccess = accesses[i];
                            bool shouldNullifyAccess = false;

                            for (int j = 0; j < cylinderCount; j++)
                            {
                                Cylinder cylinder1 = cylinders[j];

                                // One empty member entry is enough, so the inner loop stops at the
                                // first one.
                                if (currentAccess.GetAccess(cylinder1.AccessesIndex).IsEmpty())
                                {
                                    shouldNullifyAccess = true;
                                    break;
                                }
                            }

                            if (shouldNullifyAccess)
                            {
                                // Update the current access type for the cylinder group index to Nullify if there is any cylinder with an empty access type.
                                currentAccess.SetAccess(cylinderGroup.AccessesIndex, AccessTypes.Get(AccessType.Nullify));
                                AccessesService.UpdateAccesses(currentAccess);
                            }
                            else
                            {
                                // Update the current access type for the cylinder group index to empty
                                currentAccess.SetAccess(cylinderGroup.AccessesIndex, AccessTypes.GetEmpty());
                                AccessesService.UpdateAccesses(currentAccess);
                            }
                        }

                        // Tells group views to reload the group with its new count, unless the
                        // caller asked for no group update.
                        if (updateGroup) MessageManager.Send<CylinderGroupUpdatedMessage>(new CylinderGroupUpdatedMessage(cylinderGroup, null));
                    }

                    // Update cylinder positions
                    ServiceLocator.Current.GetService<ICylindersService>().MoveCylinderPositionsInDB(cylinder.UnderlyingCylinder.IDSystem, cylinder.UnderlyingCylinder.Position, count: -1);
                    // Every cylinder and group from the deleted cylinder's position onward moves
                    // back by one, in the database and in memory, which closes the gap.
                    ServiceLocator.Current.GetService<ICylindersService>().MoveCylinderPositionsInMemory(cylinder.UnderlyingCylinder.IDSystem, cylinder.UnderlyingCylinder.Position, count: -1);

                    ServiceLocator.Current.GetService<ICylinderGroupsService>().MoveCylinderGroupPositionsInDB(cylinder.IDSystem, cylinder.UnderlyingCylinder.Position, count: -1);
                    ServiceLocator.Current.GetService<ICylinderGroupsService>().MoveCylinderGroupPositionsInMemory(cylinder.IDSystem, cylinder.UnderlyingCylinder.Position, count: -1);
                }

                // Sent after the transaction block, so listeners remove the row only once the
                // deletion has gone through.
                MessageManager.Send<CylinderDeletedMessage>(new CylinderDeletedMessage(cylinder));

                LogManager.LogTechnical("DeleteCylinder: Deleting associated events");
                var serviceEvents = ServiceLocator.Current.GetService<IEventActions>();
                // The creation event, status changes and access changes for the cylinder are
                // removed outside the transaction, after the delete message has been sent.
                serviceEvents.DeleteCylinderImportCreationEvent(cylinder.UnderlyingCylinder);
                serviceEvents.DeleteCylinderStatusChanges(cylinder.UnderlyingCylinder);
                serviceEvents.DeleteCylinderAccessChanges(cylinder.UnderlyingCylinder);

                // Logged with the mechanical identity (name and marking) taken from the list
                // adapter.
                LogManager.LogBusiness(new LogBusinessDeleteManuallyCylinderMessage(LogManager.GetCurrentUserInformation(),
                                                                                    ProgramContext.Current.System.CurrentSystem.SystemNumber,
                                                                                    "Mechanical cylinder was deleted manually",
                                                                                    LogBusinessEntityType.Cylinder,
                                                                                    new LogBusinessMechanicalEntityIDInformation(
                                                                                        ProgramContext.Current.System.CurrentSystem.SystemNumber,
                                                                                        cylinder.Name,
                                                                                        cylinder.Marking)));

                // The success dialog follows the same showMessage flag as the confirmation.
                if (showMessage) MessageDialogManager.ShowInformation(LanguageManager["DeleteCylinderSuccess"]);
            }
            catch (Exception ex)
            {
                // Errors from the deletion, the bookkeeping or the event cleanup are all reported
                // as one failure dialog.
                LogManager.LogException(ex);
                LogManager.LogTechnical("Showing Error message");
                MessageDialogManager.ShowError(LanguageManager["DeleteCylinderFail"]);
            }
        }

        /// <summary>
        /// Public wrapper that runs UpdateCylinderInternally in its own transaction scope and
        /// completes it when no exception occurs. CreateMultipleCylinders calls it once for each
        /// new cylinder.
        /// </summary>
        public void UpdateCylinder(Cylinder cylinder, bool isNewManually, bool statusChanged)
        {
            using (var scope = DatabaseManager.GenerateTransactionScope())
            {
                UpdateCylinderInternally(cylinder, isNewManually, statusChanged);
                scope?.Complete();
            }
        }

        /// <summary>
        /// Creates qtyCylinders cylinders of one type as a single cancellable progress task, either
        /// at the end of the ungrouped list (group ID 0) or appended to cylinderGroup.
        /// cylinderGroup must not be null, because its ID is read directly. Names come from name
        /// plus a number series set by initialPoint and interval.
        /// </summary>
        public void CreateMultipleCylinders(int qtyCylinders, CylinderType cylinderType, string name, int initialPoint, int interval, CylinderGroup cylinderGroup)
        {
            var LProgressViewActions = ServiceLocator.Current.GetService<IProgressViewActions>();

            try
            {
                LogManager.LogTechnical("Starting (CylinderActions->CreateMultipleCylinders)");

                // The lambda is the work the progress view runs, and the final true is passed
                // through to it. Its exceptions are handled by the catch blocks of this method.
                LProgressViewActions.ShowProgressView(ViewProgressTaskIDs.CreateMultipleCylinders,
                                                      LanguageManager["CreatingMechanicalCylinders"],
                                                      true, LanguageManager["Creating"], () =>
                                                      {
                                                          // The services and the list of created cylinders are
                                                          // captured here, so the message sent at the end
                                                          // lists exactly the cylinders made in this run.
                                                          var LCylinderService = ServiceLocator.Current.GetService<ICylindersService>();
                                                          var LCylinderGroupService = ServiceLocator.Current.GetService<ICylinderGroupsService>();
                                                          var LCylindersToAdd = new List<Cylinder>();
                                                          int idSystem = ProgramContext.Current.System.CurrentSystem.ID;

                                                          // Repeatable-read isolation and a ten-minute timeout
                                                          // cover the whole batch, so a long run still commits
                                                          // or rolls back as one unit.
                                                          var LTransactionOptions = new System.Transactions.TransactionOptions()
                                                                                    {
                                                                                        IsolationLevel = System.Transactions.IsolationLevel.RepeatableRead,
                                                                                        Timeout = TimeSpan.FromMinutes(10)
                                                                                    };

                                                          // AsyncFlowOption.Enabled lets the ambient
                                                          // transaction follow async continuations. Without
                                                          // Complete, disposing the scope rolls back the
                                                          // counters, position shifts and new cylinders
                                                          // together.
                                                          using (var asyncTransactionScope = new System.Transactions.TransactionScope(System.Transactions.TransactionScopeOption.Required,
                                                                                                                                    LTransactionOptions,
                                                                                                                                    System.Transactions.TransactionScopeAsyncFlowOption.Enabled))
                                                          {
                                                              // The progress bar runs from 0 to qtyCylinders and
                                                              // is advanced once per cylinder in the loop.
                                                              LProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.CreateMultipleCylinders, 0, qtyCylinders, 0);

                                                              var LSystemCountersService = ServiceLocator.Current.GetService<ISystemCountersService>();

                                                              // The grouped count plus the ungrouped count forms
                                                              // the default base of the name series further down.
                                                              int LTotalCylindersGrouped = LCylinderService.GetCylindersBySystem(idSystem).Count(cyl => cyl.IDCylinderGroup != 0);

                                                              int ungroupedCylinders = LCylinderService.GetUngroupedCylinders(idSystem).Count;
                                                              int totalCylindersBySystem = LCylinderService.GetCylindersBySystem(idSystem).Count;
                                                              int positionStart = 0;

                                                              if (cylinderGroup.ID == 0) // Creating cylinders for Existent Cylinders Grid
                                                              {
                                                                  // The ungrouped grid places new cylinders past 10000
                                                                  // plus all cylinders and groups. For example, 40
                                                                  // cylinders and 5 groups give positionStart 10045,
                                                                  // so the first new cylinder is at 10046.
                                                                  positionStart = 10000 + (totalCylindersBySystem) + (LCylinderGroupService.CountCylinderGroups(idSystem));
                                                              }
                                                              else // Creating cylinders for Grouped Cylinders Grid
                                                              {
                                                                  // Grouped batches go directly after the group's last
                                                                  // member. For example, Position 20 with CylinderQty
                                                                  // 3 gives positionStart 23, new cylinders at 24 to
                                                                  // 23+qty, and the existing cylinders and groups from
                                                                  // 24 are moved by qty first.
                                                                  positionStart = cylinderGroup.Position + cylinderGroup.CylinderQty;

                                                                  // Makes room for the whole batch at once: everything
                                                                  // from positionStart + 1 onward moves by
                                                                  // qtyCylinders, in the database and in memory.
                                                                  LCylinderService.MoveCylinderPositionsInDB(idSystem, (positionStart + 1), count: qtyCylinders);
                                                                  LCylinderService.MoveCylinderPositionsInMemory(idSystem, (positionStart + 1), count: qtyCylinders);

                                                                  // Groups share the same position sequence, so they
                                                                  // are shifted by the same amount.
                                                                  LCylinderGroupService.MoveCylinderGroupPositionsInDB(idSystem, (positionStart + 1), count: qtyCylinders);
                                                                  LCylinderGroupService.MoveCylinderGroupPositionsInMemory(idSystem, (positionStart + 1), count: qtyCylinders);
                                                              }

                                                              int numberOfCylindersIncludingGroups = LTotalCylindersGrouped + ungroupedCylinders;

                                                              // base number to be used in the series, if it is "+1" then we'd start from 1001, if +2, 1002, and so on.
                                                              decimal number;

                                                              // initialPoint 0 or below means no starting number
                                                              // was given, so the series starts from the count of
                                                              // existing cylinders.
                                                              if (initialPoint > 0) // user input was provided
                                                              {
                                                                  number = initialPoint;
                                                              }
                                                              else // user input was not provided
                                                              {
                                                                  number = numberOfCylindersIncludingGroups;
                                                              }

                                                              // Each pass takes the next number, builds the name,
                                                              // reserves a new ID and accesses index, and stores
                                                              // one cylinder.
                                                              for (var i = 0; i < qtyCylinders; i++)
                                                              {

                                                                  string cylinderNumber = string.Empty;

                                                                  // The step is applied before the first use, so the
                                                                  // first number is the base plus the step. For
                                                                  // example, initialPoint 1000 and interval 5 give
                                                                  // 1005, 1010 and 1015; an interval of 0 or below
                                                                  // steps by 1.
                                                                  if (interval > 0) // user input was provided
                                                                  {
                                                                      number += interval;
                                                                  }
                                                                  else // user input was not provided
                                                                  {
                                                                      number++;
                                                                  }

                                                                  // number is a decimal, so its default ToString gives
                                                                  // plain digits for these whole values, such as
                                                                  // "1005".
                                                                  cylinderNumber = number.ToString();

                                                                  string cylinderName;

                                                                  // With a name given, the number is appended to it;
                                                                  // for example, "Door" with 1005 gives "Door1005".
                                                                  if (!string.IsNullOrEmpty(name)) // user input was provided
                                                                  {
                                                                      cylinderName = name + cylinderNumber;
                                                                  }
                                                                  else // user input was not provided
                                                                  {
                                                                      // The integers are added before the strings are
                                                                      // joined. For example, a count of 5 and i 0, with
                                                                      // the default series giving 6, produce "6cyl06".
                                                                      cylinderName = numberOfCylindersIncludingGroups + 1 + "cyl" + i + cylinderNumber;
                                                                  }

                                                                  // Both counters are read for every cylinder, and
                                                                  // UpdateSystemCounters below refreshes them before
                                                                  // the next pass.
                                                                  var accessesIndex = LSystemCountersService.GetNextCylinderAccessesIndex(idSystem);
                                                                  var cylinderIndex = LSystemCountersService.GetNextIDCylinder(idSystem);

                                                                  // Position positionStart + i + 1 fills the slots
                                                                  // freed above one by one. For example, positionStart
                                                                  // 23 with three cylinders gives 24, 25 and 26.
                                                                  var lCylinder = new Cylinder
                                                                  {
                                                                      Name = cylinderName,
                                                                      CreationMode = CylinderCreationMode.Manually,

                                                                      IDSystem = idSystem,
                                                                      ID = cylinderIndex,


                                                                      Type = cylinderType,
                                                                      Status = CylinderStatus.InStock,
                                                                      AccessesIndex = accessesIndex,
                                                                      Position = positionStart + i + 1
                                                                  };

                                                                  // Group ID 0 leaves IDCylinderGroup unset, so those
                                                                  // cylinders stay ungrouped.
                                                                  if (cylinderGroup.ID != 0)
                                                                  {
                                                                      lCylinder.IDCylinderGroup = cylinderGroup.ID;
                                                                  }

                                                                  LCylinderService.CreateCylinder(lCylinder);

                                                                  // Without this refresh, the next pass could receive
                                                                  // the same ID and accesses index again.
                                                                  LSystemCountersService.UpdateSystemCounters();

                                                                  LCylindersToAdd.Add(lCylinder);

                                                                  // Advances the bar to i + 1 of qtyCylinders.
                                                                  LProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.CreateMultipleCylinders, 0, qtyCylinders, i + 1);
                                                              }

                                                              if (cylinderGroup.ID != 0)
                                                              {
                                                                  // The member count grows by the whole batch, so
                                                                  // later insertions land after the new cylinders.
                                                                  cylinderGroup.CylinderQty += qtyCylinders;

                                                                  LCylinderGroupService.UpdateCylinderGroup(cylinderGroup);
                                                                  MessageManager.Send<CylinderGroupUpdatedMessage>(new CylinderGroupUpdatedMessage(cylinderGroup, null));

                                                                  var serviceCylinders = ServiceLocator.Current.GetService<ICylindersService>();
                                                                  var serviceAccesses = ServiceLocator.Current.GetService<IAccessesService>();

                                                                  // The member list is read after the batch was
                                                                  // created, so it includes the new cylinders.
                                                                  var cylindersByCylGrp = serviceCylinders.GetCylindersByCylinderGroup(cylinderGroup);

                                                                  // For each access record, the group's entry becomes
                                                                  // Nullify as soon as one member has an empty entry.
                                                                  // It becomes empty only when every member has a
                                                                  // non-empty entry. With no members at all, the flag
                                                                  // stays true and the result is Nullify.
                                                                  foreach (var tempAccess in serviceAccesses.GetAccessesBySystem(idSystem))
                                                                  {
                                                                      bool shouldEditAccess = true;

                                                                      foreach (var tempCyl in cylindersByCylGrp)
                                                                      {
                                                                          // A non-empty entry only keeps the flag false, while
                                                                          // the first empty entry sets it to true and ends the
                                                                          // scan.
                                                                          if (!tempAccess.GetAccess(tempCyl.AccessesIndex).IsEmpty())
                                                                          {
                                                                              shouldEditAccess = false;
                                                                          }
                                                                          else
                                                                          {
                                                                              shouldEditAccess = true;
                                                                              break;
                                                                          }
                                                                      }

                                                                      if (shouldEditAccess)
                                                                      {
                                                                          tempAccess.SetAccess(cylinderGroup.AccessesIndex, AccessTypes.Get(AccessType.Nullify));
                                                                          serviceAccesses.UpdateAccesses(tempAccess);
                                                                      }
                                                                      else
                                                                      {
                                                                          tempAccess.SetAccess(cylinderGroup.AccessesIndex, AccessTypes.GetEmpty());
                                                                          serviceAccesses.UpdateAccesses(tempAccess);
                                                                      }
                                                                  }
                                                              }

                                                              // The bar mode is switched before the per-cylinder
                                                              // updates, because they are not counted by the
                                                              // progress data set above.
                                                              LProgressViewActions.SetProgressViewBarMode(ViewProgressTaskIDs.CreateMultipleCylinders, true, true);
                                                              // Each new cylinder goes through UpdateCylinder with
                                                              // isNewManually true, which opens its own scope
                                                              // inside the batch transaction.
                                                              LCylindersToAdd.ForEach(cyl => UpdateCylinder(cyl, isNewManually: true, statusChanged: false));
                                                              LProgressViewActions.SetProgressViewBarMode(ViewProgressTaskIDs.CreateMultipleCylinders, true, true);

                                                              // Commits the whole batch; the null check allows for
                                                              // a scope that was not created.
                                                              asyncTransactionScope?.Complete();
                                                          }
                                                          // Built after the scope is disposed, so the message
                                                          // reports cylinders whose transaction has completed.
                                                          var multipleCylinders = new MultipleCylinderCreatedMessage();
                                                          multipleCylinders.Cylinders.AddRange(LCylindersToAdd);
                                                          MessageManager.Send(multipleCylinders);
                                                      }, true);
                LogManager.LogTechnical("CreateMultipleCylinders: Showing info message");
                // Shown only when ShowProgressView returns without an exception.
                MessageDialogManager.ShowInformation(LanguageManager["CreateMultipleCylindersDone"]);
            }
            catch (TargetInvocationException ex)
            {
                // Errors from the progress work arrive wrapped in TargetInvocationException, so
                // the inner exception is logged.
                LogManager.LogException(ex.InnerException);

                // An inner OperationCanceledException is treated as a cancellation by the user and
                // gets an information message instead of an error.
                if (ex.InnerException is OperationCanceledException)
                {
                    LogManager.LogTechnical("CreateMultipleCylinders: Showing info message");
                    MessageDialogManager.ShowInformation(LanguageManager["CreateMultipleCylindersCanceled"]);
                }
                else
                {
                    LogManager.LogTechnical("CreateMultipleCylinders: Showing error message");

                    MessageDialogManager.ShowError(LanguageManager["CreateMultipleCylindersFail"]);
                }
            }
            catch (Exception ex)
            {
                // Any other exception, raised outside the wrapped work, is logged and shown as a
                // failure.
                LogManager.LogException(ex);
                LogManager.LogTechnical("CreateMultipleCylinders: Showing error message");

                MessageDialogManager.ShowError(LanguageManager["CreateMultipleCylindersFail"]);
            }
        }
    }
}
