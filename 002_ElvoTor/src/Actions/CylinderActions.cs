/*
 * Implements the user-facing cylinder operations: showing the context menu, card and event log
 * views, planning audit-trail switch jobs for each lockchart side, and marking a cylinder as
 * broken. Two services are fetched lazily from the ServiceLocator and cached in private fields,
 * while other services are requested from the locator at each use. Views exchange data through
 * ParameterManager: a parameter is added before a dialog is shown, and the dialog's answer is read
 * back only if it left a parameter of the expected type; otherwise the operation stops. Database
 * changes run inside a transaction scope that is completed only after all of its steps, and
 * refresh messages, dialogs and business logs follow. Errors in the two longer operations are
 * logged and shown to the user instead of being rethrown.
 */
using ElvoTor.Utils.Cylinders;
using ElvoTor.Actions.Base;
using ElvoTor.Actions.Interfaces;
using ElvoTor.CLIQApi.Types;
using ElvoTor.CLIQ.CLIQObjects;
using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.DataModel.SubModel.AuditTrails;
using ElvoTor.Managers;
using ElvoTor.Managers.Logs.LogBusinessDataModel;
using ElvoTor.Managers.Logs.LogBusinessMessages.Cylinders;
using ElvoTor.Managers.Logs.Types;
using ElvoTor.Managers.MessageDialogs.Types;
using ElvoTor.Messages.Cylinders;
using ElvoTor.Messages.Lockchart;
using ElvoTor.Parameters.AuditTrail;
using ElvoTor.Parameters.Events;
using ElvoTor.Parameters.KeyBrokenLost;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.Cylinders;
using ElvoTor.Types.Jobs;
using ElvoTor.Types.Lockchart;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Views.AuditTrail;
using ElvoTor.Views.Cylinders;
using ElvoTor.Views.Events;
using ElvoTor.Views.KeyBrokenLost;
using System;

namespace ElvoTor.Actions
{
    /// <summary>
    /// Provides the actions to control the cylinders.
    /// </summary>
    public partial class CylinderActions : ActionsBase, ICylinderActions
    {
        /// <summary>
        /// Actions to the view managing the application progress.
        /// </summary>
        private IProgressViewActions ProgressViewActions
        {
            // Resolved on first read and cached in the field, so later reads skip the locator; if
            // the locator returns null, the lookup is simply repeated on the next read.
            get
            {
                if (progressViewActions == null)
                    progressViewActions = ServiceLocator.Current.GetService<IProgressViewActions>();

                return progressViewActions;
            }
        }
        /// <summary>
        /// Backing field for ProgressViewActions; null until the property is first read.
        /// </summary>
        private IProgressViewActions progressViewActions;

        /// <summary>
        /// Service to manage the cylinders jobs.
        /// </summary>
        private ICylinderJobsService CylinderJobsService
        {
            // Same lazy pattern as ProgressViewActions; MarkAsBroken reads jobs through this
            // property.
            get
            {
                if (cylinderJobsService == null)
                    cylinderJobsService = ServiceLocator.Current.GetService<ICylinderJobsService>();

                return cylinderJobsService;
            }
        }
        /// <summary>
        /// Backing field for CylinderJobsService; null until the property is first read.
        /// </summary>
        private ICylinderJobsService cylinderJobsService;

        /// <summary>
        /// Constructor.
        /// </summary>
        public CylinderActions()
        {
        }

        /// <summary>
        /// Show the context menu for a cylinder
        /// </summary>        
        public void ShowContextMenu()
        {
            LogManager.LogTechnical("Start show context menu for cylinders.");
            // The string is the view key passed to ViewManager together with the view type; the
            // same pattern is used for every dialog in this class.
            ViewManager.ShowViewDialog<ViewContextMenuCylinder>("Cylinders_ViewContextMenuCylinder");
        }

        /// <summary>
        /// Show the view to manage a cylinder.
        /// </summary>        
        public void ShowCard()
        {
            LogManager.LogTechnical("Start show cylinder card view.");
            // Opens the cylinder card dialog, keyed like the other views in this class.
            ViewManager.ShowViewDialog<ViewCylinderCard>("Cylinders_ViewCylinderCard");
        }

        /// <summary>
        /// Show the view to manage the audit trail action for a cylinder.
        /// </summary>
        public void ShowSwitchAuditTrailCard(Cylinder cylinder)
        {
            // Every step below, including the job and database calls, runs inside this try, so any
            // failure ends in the generic error dialog at the bottom.
            try
            {
                LogManager.LogTechnical("Start show audit trail view for key.");

                // EE is the only type treated as non-electronic here; every other type, including
                // types not named in the switch below, counts as electronic.
                bool isCylinderElectronic = true;
                if (cylinder.Type == CylinderType.EE)
                    isCylinderElectronic = false;

                // A side counts as functional when its programmed mode equals Functional. EM and
                // E_ look only at side A, ME and _E only at side B, and any other electronic type
                // hits default and stays false. Example: an ME cylinder with ModeA Functional and
                // ModeB not Functional gives false and gets the not-supported message.
                bool isCylinderAuditTrailFunctional = false;
                if (isCylinderElectronic)
                {
                    switch (cylinder.Type)
                    {
                        case CylinderType.EM:
                        case CylinderType.E_:
                            if (cylinder.ProgrammedModeA == CLIQAPIProgrammingMode.Functional)
                                isCylinderAuditTrailFunctional = true;
                            break;
                        case CylinderType.ME:
                        case CylinderType._E:
                            if (cylinder.ProgrammedModeB == CLIQAPIProgrammingMode.Functional)
                                isCylinderAuditTrailFunctional = true;
                            break;
                        default:
                            break;
                    }
                }
                else
                {                    
                    // For EE both sides are checked, and either one being Functional is enough to
                    // continue.
                    if (cylinder.ProgrammedModeA == CLIQAPIProgrammingMode.Functional)
                        isCylinderAuditTrailFunctional = true;

                    if (cylinder.ProgrammedModeB == CLIQAPIProgrammingMode.Functional)
                        isCylinderAuditTrailFunctional = true;
                }

                // Returning here happens before any parameter is added or view shown, so nothing
                // is planned.
                if (!isCylinderAuditTrailFunctional)
                {
                    MessageDialogManager.ShowInformation(LanguageManager["Key_Switch_Audit_Trail_NotSupported_Message"]);
                    return;
                }

                ParameterManager.AddParameter(new SetupSwitchCylinderAuditTrailParameter(cylinder));
                // The dialog's answer is read from ParameterManager, not from the view; if no
                // SwitchAuditTrailParameter exists afterwards, the method returns without planning
                // anything.
                ViewSwitchCylinderAuditTrail viewAuditTrail = ViewManager.ShowViewDialog<ViewSwitchCylinderAuditTrail>("AuditTrails_ViewSwitchKeyAuditTrail");
                if (!ParameterManager.ExistsParameter<SwitchAuditTrailParameter>())
                    return;

                SwitchAuditTrailParameter parameter = ParameterManager.GetParameter<SwitchAuditTrailParameter>();

                var jobActions = ServiceLocator.Current.GetService<IJobActions>();

                // Starts on side A. Only EM, E_, ME and _E reach the electronic branch, because
                // other electronic types failed the functional check above.
                var lockchartSide = LockchartAccessSide.A;

                // This local resolves the job service straight from the locator and is used in
                // both branches below instead of the cached property.
                var cylinderJobsService = ServiceLocator.Current.GetService<ICylinderJobsService>();

                if (isCylinderElectronic)
                {
                    // ME and _E were checked on side B above, so their job is planned for side B;
                    // EM and E_ keep side A.
                    if (cylinder.Type == CylinderType.ME || cylinder.Type == CylinderType._E)
                        lockchartSide = LockchartAccessSide.B;

                    // The C-Key is checked against the side the job is planned for; if the check
                    // fails, nothing is planned.
                    if (!CheckRelevantKeyForAccesses(ProgramContext.Current.Authentication.AuthenticatedCKey, cylinder, lockchartSide, false))
                        return;

                    // An existing switch job for the same cylinder, type, reason and side is
                    // looked up before the transaction so it can be replaced instead of
                    // duplicated.
                    Job switchAuditTrailJob = cylinderJobsService.GetCylinderJob(cylinder.IDSystem, cylinder.ID, JobType.AuditTrail, JobReason.SwitchAuditTrail, 0, lockchartSide);

                    JobExtraDataSwitchAuditTrail switchAuditTrailExtraData = null;
                    // The electronic branch always builds its extra data from EnableAuditTrail,
                    // even when the side is B; EnableAuditTrailB is read only in the EE branch.
                    switchAuditTrailExtraData = GetSwitchWebAccessAuditTrail(parameter.EnableAuditTrail);

                    // Deleting the old job, creating the new one and saving the planned status
                    // share one scope, so Complete is reached only when all three steps succeed.
                    using (var scope = DatabaseManager.GenerateTransactionScope())
                    {
                        if (switchAuditTrailJob != null)
                        {
                            cylinderJobsService.DeleteJob(switchAuditTrailJob);
                            LogManager.LogTechnical("Deleted previous switch audit trail job.");
                        }

                        // The serialized extra data carries the chosen enable or disable flag into
                        // the job for the selected side.
                        ServiceLocator.Current.GetService<IJobActions>().CreateCylinderJob(cylinder, JobType.AuditTrail, JobReason.SwitchAuditTrail, 0, lockchartSide, switchAuditTrailExtraData.Serialize());
                        // The planned status is set on the object in memory and persisted by the
                        // UpdateCylinder call that follows.
                        cylinder.JobElementStatus = JobElementStatus.CylinderPlanned;
                        ServiceLocator.Current.GetService<ICylindersService>().UpdateCylinder(cylinder);

                        // The null-conditional call lets this run when GenerateTransactionScope
                        // returns no scope; an exception before this line skips Complete.
                        scope?.Complete();
                    }

                    // The business log's four entity slots hold group A, group B, UID A and UID B;
                    // only the planned side is filled. Example: side B with CLIQGroupB 5 and
                    // CLIQUIDB 12 logs 0, 5, 0, 12.
                    int entityA = cylinder.CLIQGroupA;
                    int entityB = 0;
                    int entityC = cylinder.CLIQUIDA;
                    int entityD = 0;

                    if (lockchartSide == LockchartAccessSide.B)
                    {
                        entityA = 0;
                        entityB = cylinder.CLIQGroupB;
                        entityC = 0;
                        entityD = cylinder.CLIQUIDB;
                    }

                    // The refresh request and confirmation come after the transaction block, so
                    // they run only if no exception was thrown inside it.
                    MessageManager.Send(new RefreshLockchartRequestMessage());
                    MessageDialogManager.ShowInformation(LanguageManager["Key_Switch_Audit_Trail_Changed"]);

                    // The business log describes the single side that was planned, using the
                    // entity values chosen above.
                    LogManager.LogBusiness(new LogBusinessRequestCylinderSwitchAuditTrail(LogManager.GetCurrentUserInformation(),
                                                                                                      ProgramContext.Current.System.CurrentSystem.SystemNumber,
                                                                                                      "Switch Audit Trail",
                                                                                                      new LogBusinessCLIQEntityIDInformation(ServiceLocator.Current.GetService<IConfigurationService>().Configuration.AACode.ToLogBusiness(),
                                                                                                                                               ProgramContext.Current.System.CurrentSystem.SystemNumber,
                                                                                                                                               FCode.FromCLIQAPIFCode(cylinder.CLIQFCode).ToLogBusiness(),
                                                                                                                                               entityA,
                                                                                                                                               entityB,
                                                                                                                                               entityC,
                                                                                                                                               entityD)));
                }
                else
                {
                    // For EE, one scope covers both sides. Each functional side is checked and
                    // planned on its own, so a side whose key check fails is skipped while the
                    // other side can still be planned.
                    using (var scope = DatabaseManager.GenerateTransactionScope())
                    {
                        if (cylinder.ProgrammedModeA == CLIQAPIProgrammingMode.Functional)
                        {
                            // A side that is Functional but fails the C-Key check is skipped
                            // without a message of its own.
                            if (CheckRelevantKeyForAccesses(ProgramContext.Current.Authentication.AuthenticatedCKey, cylinder, LockchartAccessSide.A, false))
                            {
                                // Same replace pattern as the electronic branch: any existing side
                                // A switch job is found, then deleted before the new one is
                                // created.
                                Job switchAuditTrailJob = cylinderJobsService.GetCylinderJob(cylinder.IDSystem, cylinder.ID, JobType.AuditTrail, JobReason.SwitchAuditTrail, 0, LockchartAccessSide.A);
                                JobExtraDataSwitchAuditTrail switchAuditTrailExtraData = null;
                                // Side A takes its flag from EnableAuditTrail.
                                switchAuditTrailExtraData = GetSwitchWebAccessAuditTrail(parameter.EnableAuditTrail);

                                if (switchAuditTrailJob != null)
                                {
                                    cylinderJobsService.DeleteJob(switchAuditTrailJob);
                                    LogManager.LogTechnical("Deleted previous switch audit trail job.");
                                }

                                // The side A job is created here; the status change on the next
                                // line is saved by the single UpdateCylinder call after both
                                // sides.
                                ServiceLocator.Current.GetService<IJobActions>().CreateCylinderJob(cylinder, JobType.AuditTrail, JobReason.SwitchAuditTrail, 0, LockchartAccessSide.A, switchAuditTrailExtraData.Serialize());
                                cylinder.JobElementStatus = JobElementStatus.CylinderPlanned;

                                // This business log is written inside the scope, before Complete
                                // is called, and fills only the side A slots: group A, 0, UID A,
                                // 0.
                                LogManager.LogBusiness(new LogBusinessRequestCylinderSwitchAuditTrail(LogManager.GetCurrentUserInformation(),
                                                                                                      ProgramContext.Current.System.CurrentSystem.SystemNumber,
                                                                                                      "Switch Audit Trail",
                                                                                                      new LogBusinessCLIQEntityIDInformation(ServiceLocator.Current.GetService<IConfigurationService>().Configuration.AACode.ToLogBusiness(),
                                                                                                                                               ProgramContext.Current.System.CurrentSystem.SystemNumber,
                                                                                                                                               FCode.FromCLIQAPIFCode(cylinder.CLIQFCode).ToLogBusiness(),
                                                                                                                                               cylinder.CLIQGroupA,
                                                                                                                                               0,
                                                                                                                                               cylinder.CLIQUIDA,
                                                                                                                                               0)));
                            }
                        }

                        if (cylinder.ProgrammedModeB == CLIQAPIProgrammingMode.Functional)
                        {
                            if (CheckRelevantKeyForAccesses(ProgramContext.Current.Authentication.AuthenticatedCKey, cylinder, LockchartAccessSide.B, false))
                            {
                                // Side B repeats the side A steps with its own job lookup.
                                Job switchAuditTrailJob = cylinderJobsService.GetCylinderJob(cylinder.IDSystem, cylinder.ID, JobType.AuditTrail, JobReason.SwitchAuditTrail, 0, LockchartAccessSide.B);
                                JobExtraDataSwitchAuditTrail switchAuditTrailExtraData = null;
                                // Side B takes its flag from EnableAuditTrailB, so the two sides
                                // of an EE cylinder can be switched to different states.
                                switchAuditTrailExtraData = GetSwitchWebAccessAuditTrail(parameter.EnableAuditTrailB);

                                if (switchAuditTrailJob != null)
                                {
                                    // The old side B job is removed before the replacement is
                                    // created.
                                    cylinderJobsService.DeleteJob(switchAuditTrailJob);
                                    LogManager.LogTechnical("Deleted previous switch audit trail job.");
                                }

                                ServiceLocator.Current.GetService<IJobActions>().CreateCylinderJob(cylinder, JobType.AuditTrail, JobReason.SwitchAuditTrail, 0, LockchartAccessSide.B, switchAuditTrailExtraData.Serialize());
                                cylinder.JobElementStatus = JobElementStatus.CylinderPlanned;

                                // Side B fills only the second and fourth slots: 0, group B, 0,
                                // UID B.
                                LogManager.LogBusiness(new LogBusinessRequestCylinderSwitchAuditTrail(LogManager.GetCurrentUserInformation(),
                                                                                                      ProgramContext.Current.System.CurrentSystem.SystemNumber,
                                                                                                      "Switch Audit Trail",
                                                                                                      new LogBusinessCLIQEntityIDInformation(ServiceLocator.Current.GetService<IConfigurationService>().Configuration.AACode.ToLogBusiness(),
                                                                                                                                               ProgramContext.Current.System.CurrentSystem.SystemNumber,
                                                                                                                                               FCode.FromCLIQAPIFCode(cylinder.CLIQFCode).ToLogBusiness(),
                                                                                                                                               0,
                                                                                                                                               cylinder.CLIQGroupB,
                                                                                                                                               0,
                                                                                                                                               cylinder.CLIQUIDB)));
                            }
                        }

                        // One update persists the cylinder after both sides; it also runs when
                        // neither side passed its key check and no job was created.
                        ServiceLocator.Current.GetService<ICylindersService>().UpdateCylinder(cylinder);

                        scope?.Complete();
                    }
                    // The refresh message and confirmation dialog are sent for every run that
                    // reaches this point, including one where both key checks failed and no job
                    // was created.
                    MessageManager.Send(new RefreshLockchartRequestMessage());
                    MessageDialogManager.ShowInformation(LanguageManager["Key_Switch_Audit_Trail_Changed"]);
                }
            }
            catch (Exception Ex)
            {
                // The exception is logged in full, while the user only sees the generic switch
                // error text.
                LogManager.LogException(Ex);
                MessageDialogManager.ShowError(LanguageManager["Key_Switch_Audit_Trail_Error"]);
            }
        }

        /// <summary>
        /// Show the event logs view for a cylinder.
        /// </summary>        
        public void ShowEventLogsCard(Cylinder cylinder)
        {
            // The parameter is added before the view opens so the event logs view can find the
            // cylinder whose events it shows.
            ParameterManager.AddParameter(new ShowEventLogsParameter(cylinder));

            LogManager.LogTechnical("Start show event logs view for a cylinder.");
            ViewManager.ShowViewDialog<ViewEventLogs>("Events_ViewEventLogs");
        }

        /// <summary>
        /// Mark a cylinder as broken.
        /// </summary>        
        public void MarkAsBroken(Cylinder cylinder)
        {
            // Confirmation, pending-job check, planned-job choice and notes dialog run in this
            // order, and each can end the operation before anything is written.
            try
            {
               LogManager.LogTechnical("Start mark cylinder as broken.");

                // Any answer other than Yes cancels the operation.
                if (MessageDialogManager.ShowQuestion_No_Yes(LanguageManager["Cylinder_MarkAsBroken_Confirmation"]) != MessageDialogButtonType.Yes)
                {
                    LogManager.LogTechnical("Operation canceled by the user.");
                    return;
                }

                // Pending jobs block the operation completely; the user cannot override this
                // check.
                if (CylinderJobsService.AreTherePendingJobsForCylinder(cylinder.IDSystem, cylinder.ID, null))
                {
                    LogManager.LogTechnical("Cannot mark cylinder as broken because there are pending jobs for the cylinder on the system.");
                    MessageDialogManager.ShowInformation(LanguageManager["Cylinder_MarkAsBroken_CylinderHasPendingJobs"]);
                    return;
                }

                // With planned jobs present, Yes marks them for deletion, Cancel aborts, and No
                // continues with the planned jobs kept. Example: answering No leaves
                // deletePlannedJobs false and goes on to the notes dialog.
                bool thereArePlannedJobsOnCylinder = CylinderJobsService.AreTherePlannedJobsForCylinder(cylinder.IDSystem, cylinder.ID, null);
                bool deletePlannedJobs = false;
                if (thereArePlannedJobsOnCylinder)
                {
                    var result = MessageDialogManager.ShowQuestion_No_Cancel_Yes(LanguageManager["Cylinder_MarkAsBroken_Confirmation_HasPlannedJobs"]);
                    if (result == MessageDialogButtonType.Yes)
                    {
                        deletePlannedJobs = true;
                        LogManager.LogTechnical("Operation is confirmed by the user and planned jobs will be deleted.");
                    }

                    if (result == MessageDialogButtonType.Cancel)
                    {
                        LogManager.LogTechnical("Operation canceled by the user.");
                        return;
                    }
                }

                // The notes dialog signals confirmation by leaving a BrokenLostNotesParameter; if
                // none exists, the operation counts as canceled.
                ViewBrokenLostNotes viewBrokenLostNotes = ViewManager.ShowViewDialog<ViewBrokenLostNotes>("KeyBrokenLost_ViewBrokenLostNotes");

                if (!ParameterManager.ExistsParameter<BrokenLostNotesParameter>())
                {
                    LogManager.LogTechnical("Operation canceled by the user.");
                    return;
                }

                BrokenLostNotesParameter parameter = ParameterManager.GetParameter<BrokenLostNotesParameter>();

                // The status-change record, the Broken status and the optional planned-job
                // deletion share one scope.
                using (var scope = DatabaseManager.GenerateTransactionScope())
                {

                    // This DateTime.Now is read separately from the one passed to the event after
                    // the transaction, so the two timestamps can differ slightly.
                    ServiceLocator.Current.GetService<IStatusChangedActions>().AddStatusChange(cylinder, DateTime.Now, CylinderStatus.Broken, parameter.Notes);

                    cylinder.Status = CylinderStatus.Broken;
                    ServiceLocator.Current.GetService<ICylindersService>().UpdateCylinder(cylinder);

                    LogManager.LogTechnical("Key marked as broken.");

                    if (deletePlannedJobs)
                    {
                        // A failure while deleting planned jobs is logged and shown but not
                        // rethrown, so the scope still completes and the Broken status stays
                        // saved.
                        try
                        {
                            ServiceLocator.Current.GetService<IJobActions>().DeletePlannedJobsForCylinder(cylinder);
                        }
                        catch (Exception Ex)
                        {
                            LogManager.LogTechnical("Error deleting planned jobs for cylinder.");
                            LogManager.LogException(Ex);
                            MessageDialogManager.ShowError(LanguageManager["Cylinder_MarkAsBroken_ErrorDeletingPlannedJobs"]);
                        }
                    }

                    // Reached only if the status record and cylinder update did not throw; a
                    // failure there goes straight to the outer catch without Complete.
                    scope?.Complete();
                }

                // The status-change event is generated after the transaction, with the
                // authenticated C-Key and the user's notes.
                ServiceLocator.Current.GetService<IEventActions>().GenerateCylinderStatusChangeEvent(cylinder, DateTime.Now, ProgramContext.Current.Authentication.AuthenticatedCKey, parameter.Notes);

                // IsElectronic decides the shape of the logged ID: electronic cylinders log CLIQ
                // entity IDs with both groups and both UIDs, other cylinders log system number,
                // name and marking.
                if (new CylinderUtils().IsElectronic(cylinder))
                {
                    LogManager.LogBusiness(new LogBusinessSetCylinderAsBrokentMessage(LogManager.GetCurrentUserInformation(),
                                                                                       ProgramContext.Current.System.CurrentSystem.SystemNumber,
                                                                                       "Set Cylinder as Broken",
                                                                                       Managers.Logs.Types.LogBusinessEntityType.Cylinder,
                                                                                       new LogBusinessCLIQEntityIDInformation(
                                                                                           ServiceLocator.Current.GetService<IConfigurationService>().Configuration.AACode.ToLogBusiness(),
                                                                                           ProgramContext.Current.System.CurrentSystem.SystemNumber,
                                                                                           FCode.FromCLIQAPIFCode(cylinder.CLIQFCode).ToLogBusiness(),
                                                                                           cylinder.CLIQGroupA,
                                                                                           cylinder.CLIQGroupB,
                                                                                           cylinder.CLIQUIDA,
                                                                                           cylinder.CLIQUIDB)));
                }
                else
                {
                    LogManager.LogBusiness(new LogBusinessSetCylinderAsBrokentMessage(LogManager.GetCurrentUserInformation(),
                                                                                      ProgramContext.Current.System.CurrentSystem.SystemNumber,
                                                                                      "Set Cylinder as Broken",
                                                                                      Managers.Logs.Types.LogBusinessEntityType.Cylinder,
                                                                                      new LogBusinessMechanicalEntityIDInformation(ProgramContext.Current.System.CurrentSystem.SystemNumber,
                                                                                                                                  cylinder.Name,
                                                                                                                                  cylinder.Marking)));
                }             

                LogManager.LogTechnical("Set cylinder as broken operation completed successfully.");
                // The success dialog is shown before CylinderUpdatedMessage is sent, so listeners
                // refresh only after the user has closed it.
                MessageDialogManager.ShowInformation(LanguageManager["Cylinder_MarkAsBroken_Success"]);

                MessageManager.Send(new CylinderUpdatedMessage(cylinder));
            }
            catch (Exception Ex)
            {
                // This catch also covers failures after the transaction completed, such as event
                // generation or business logging, in which case the Broken status is already saved
                // even though an error is shown.
                LogManager.LogTechnical("Error setting  cylinder as broken.");
                LogManager.LogException(Ex);
                MessageDialogManager.ShowError(LanguageManager["Cylinder_MarkAsBroken_ErrorUpdatingCylinder"]);
            }
        }
    }
}
