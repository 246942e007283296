/*
 * Cylinder-level actions that reprogram a cylinder, plan audit-trail read jobs, show stored audit
 * trails and export them to CSV. Reprogramming and audit-trail reading follow the same path:
 * authenticate the CKey, work out which cylinder side (A, B or both) is meant, check that side is
 * in functional programming mode, then check the CKey's access to that side. Side choices from the
 * user travel through the shared ParameterManager: a view dialog is shown, and the code reads back
 * the parameter that dialog leaves behind. Audit-trail jobs are replaced (old one deleted, new one
 * created) inside one database transaction, and the lockchart view is then told to refresh.
 */
using ElvoTor.Utils.Cylinders;
using ElvoTor.Actions.Base;
using ElvoTor.Actions.Interfaces;
using ElvoTor.CLIQApi.Types;
using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.Managers.License.Interfaces;
using ElvoTor.Messages.Lockchart;
using ElvoTor.Parameters.AuditTrail;
using ElvoTor.Parameters.Cylinders;
using ElvoTor.Parameters.Jobs;
using ElvoTor.Types;
using ElvoTor.Types.CKeys;
using ElvoTor.Types.CLIQ;
using ElvoTor.Types.Cylinders;
using ElvoTor.Types.Jobs;
using ElvoTor.Types.Lockchart;
using ElvoTor.Types.Login;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Views.AuditTrail;
using ElvoTor.Views.Cylinders;
using ElvoTor.Services.Interfaces;
using System;
using ElvoTor.UIModel.AuditTrail;
using System.Collections.ObjectModel;
using System.Linq;
using System.IO;
using CsvHelper;
using System.Globalization;
using System.Transactions;
using ElvoTor.DataModel.SubModel.AuditTrails;

namespace ElvoTor.Actions
{
    public partial class CylinderActions : ActionsBase, ICylinderActions
    {
        #region [-Public-Methods-]
        /// <summary>
        /// Returns true only when every gate passes and the final access check succeeds; each
        /// earlier refusal shows its own message and returns false. Any exception along the way is
        /// logged, reported with a generic programming-error dialog and also turned into false.
        /// </summary>
        public bool ReprogramCylinder(Cylinder cylinder)
        {
            // Starts as Both so that any cylinder type or side selection not matched below leaves
            // the request covering both sides.
            LockchartAccessSide requestedSide = LockchartAccessSide.Both;
            try
            {
                // Only Master and SubMaster CKeys may reprogram; every other CKey type is refused
                // before any key communication happens.
                LogManager.LogTechnical("ReprogramCylinder started");
                // Check if authenticated CKey is a master or sub master CKey
                if (ProgramContext.Current.Authentication.AuthenticatedCKey.Type != CKeyType.Master && ProgramContext.Current.Authentication.AuthenticatedCKey.Type != CKeyType.SubMaster)
                {
                    LogManager.LogTechnical("ReprogramCylinder error: You don't have the rights to program cylinder.");
                    MessageDialogManager.ShowInformation(LanguageManager[LanguageKeyDefinitions.Message_CylinderProgramNotAllowed]);
                    return false;
                }
                // Authenticate current CKey
                if (ServiceLocator.Current.GetService<IAuthenticationActions>().AuthenticateCurrentCKey(CLIQAPIPDPort.SystemKey, false) != CLIQAPICKeyAuthenticationResult.Authenticated)
                {
                    return false;
                }

                // A single-electronic cylinder has a fixed electronic side given by its type. Any
                // other cylinder either asks the user for a side or works out the side from which
                // halves are electronic.
                CylinderUtils cylinderUtils = new CylinderUtils();

                if (cylinderUtils.IsSingleElectronic(cylinder))
                {
                    // EM and E_ map to side A, ME and _E to side B. Any other single-electronic
                    // type keeps Both, and because Both is not B, mode A is checked below.
                    switch (cylinder.Type)
                    {
                        case CylinderType.EM:
                        case CylinderType.E_:
                            requestedSide = LockchartAccessSide.A;
                            break;
                        case CylinderType.ME:
                        case CylinderType._E:
                            requestedSide = LockchartAccessSide.B;
                            break;
                    }
                    // Determine programming mode of selected side
                    CLIQAPIProgrammingMode programmingMode = cylinder.ProgrammedModeA;
                    if (requestedSide == LockchartAccessSide.B)
                        programmingMode = cylinder.ProgrammedModeB;
                    // Only a side whose recorded programming mode is Functional can be
                    // reprogrammed.
                    if (programmingMode != CLIQAPIProgrammingMode.Functional)
                    {
                        LogManager.LogTechnical("ReprogramCylinder error: Cylinder not in programmable state.");
                        MessageDialogManager.ShowInformation(LanguageManager[LanguageKeyDefinitions.Message_CylinderNotInProgrammableState]);
                        return false;
                    }
                }
                else
                {
                    // Cylinders electronic on both sides need a user choice. The cylinder is
                    // handed to the side-selection dialog through a CylinderToReprogramParameter.
                    if (cylinderUtils.IsElectronic(cylinder, LockchartAccessSide.Both))
                    {
                        if (ParameterManager.ExistsParameter<CylinderToReprogramParameter>())
                        {
                            ParameterManager.GetParameter<CylinderToReprogramParameter>();
                        }
                        ParameterManager.AddParameter(new CylinderToReprogramParameter(cylinder));
                        ViewManager.ShowViewDialog<ViewSelectCylinderSide>(ViewTitleDefinitions.SelectCylinderSide);
                        // The selected-side parameter is absent when the dialog produced no
                        // choice, and the method then returns false without a message.
                        if (!ParameterManager.ExistsParameter<CylinderSideSelectedParameter>())
                            return false;

                        CylinderSideSelectedParameter param = ParameterManager.GetParameter<CylinderSideSelectedParameter>();

                        // Assignments run in order, so the last true case wins. ASide only gives
                        // A, BSide only gives B, and both flags give Both. If neither flag is set,
                        // requestedSide stays Both.
                        if (param.ASide)
                            requestedSide = LockchartAccessSide.A;
                        if (param.BSide)
                            requestedSide = LockchartAccessSide.B;
                        if (param.ASide && param.BSide)
                            requestedSide = LockchartAccessSide.Both;
                    }
                    else
                    {
                        // When only one half is electronic, that half becomes the side. Side B is
                        // tested last, so if both tests were true, B would win. If neither is
                        // true, Both remains.
                        if (cylinderUtils.IsElectronic(cylinder, LockchartAccessSide.A))
                            requestedSide = LockchartAccessSide.A;
                        if (cylinderUtils.IsElectronic(cylinder, LockchartAccessSide.B))
                            requestedSide = LockchartAccessSide.B;
                    }

                    // Determine programming mode of selected side
                    CLIQAPIProgrammingMode programmingMode = cylinder.ProgrammedModeA;
                    // For Both or A, the mode of side A decides; only an explicit B request reads
                    // ProgrammedModeB.
                    if (requestedSide == LockchartAccessSide.B)
                    {
                        programmingMode = cylinder.ProgrammedModeB;
                    }

                    if (programmingMode != CLIQAPIProgrammingMode.Functional)
                    {
                        LogManager.LogTechnical("ReprogramCylinder error: Cylinder not in programmable state.");
                        MessageDialogManager.ShowInformation(LanguageManager[LanguageKeyDefinitions.Message_CylinderNotInProgrammableState]);
                        return false;
                    }
                }

                // The final answer comes from the access check of the authenticated CKey against
                // the chosen side.
                return CheckRelevantKeyForAccesses(ProgramContext.Current.Authentication.AuthenticatedCKey, cylinder, requestedSide, false);
            }
            catch (Exception ex)
            {
                LogManager.LogException(ex);
                MessageDialogManager.ShowError(LanguageManager[LanguageKeyDefinitions.Message_CylinderProgramError]);
                return false;
            }
        }

        /// <summary>
        /// Plans an audit-trail read rather than reading directly. It creates jobs for the chosen
        /// side(s) with the user's filter, marks the cylinder as planned and asks the lockchart to
        /// refresh. Every refusal returns silently or after an information dialog; unlike
        /// ReprogramCylinder, it has no exception handling of its own.
        /// </summary>
        public void ReadAuditTrail(Cylinder cylinder)
        {
            LogManager.LogTechnical("ReadAuditTrail started");
            // Check if there is already a running job
            if (CylinderJobsService.GetCylinderJobsBySystem(cylinder.IDSystem).ToList().FindAll(x => x.Status == JobStatus.Running).Count > 0)
            {
                MessageDialogManager.ShowInformation(LanguageManager[LanguageKeyDefinitions.Message_RunningJobFound]);
                return;
            }

            // Check Default CKey Login
            CLIQAPICKeyAuthenticationResult loginResult = ServiceLocator.Current.GetService<IAuthenticationActions>().AuthenticateCurrentCKey(CLIQAPIPDPort.SystemKey, true);
            if (loginResult != CLIQAPICKeyAuthenticationResult.Authenticated)
            {
                return;
            }

            // Check approver CKey login
            IConfigurationService configurationService = ServiceLocator.Current.GetService<IConfigurationService>();
            bool approverCKeyEnabled = false;
            // The approver step applies only when the approver CKey feature is both licensed and
            // enabled on the current system.
            if (ServiceLocator.Current.GetService<ICLIQLicenseManager>().IsApproverCKeyLicensed())
                if (ProgramContext.Current.System.CurrentSystem.EnableApproverCKey)
                    approverCKeyEnabled = true;

            if (approverCKeyEnabled)
            {
                // When no approver CKey is returned, the method stops here without showing a
                // message of its own.
                CKey approverCKey = ServiceLocator.Current.GetService<IUserActions>().GetApproverCKey();
                if (approverCKey == null)
                {
                    return;
                }
                if (MessageDialogManager.ShowInformation_Cancel_OK(LanguageManager[LanguageKeyDefinitions.Message_WaitForInsertApproverCKey]) != Managers.MessageDialogs.Types.MessageDialogButtonType.OK)
                {
                    return;
                }

                bool sameElementInserted = false;
                Managers.MessageDialogs.Types.MessageDialogButtonType result;
                // This loop repeats the same-element check until it succeeds or the user picks
                // anything other than Retry. result is assigned only on the failure path, because
                // success leaves the loop through break.
                do
                {
                    // The check is made on the Key port against the configured AA code, the system
                    // number, level-3 CKey type and the approver's group and UID.
                    if (ServiceLocator.Current.GetService<ICLIQAPIActions>().IsSameElementInserted(CLIQAPIPDPort.Key, (CLIQAPIAACompany)configurationService.Configuration.AACode.Value,
                    ProgramContext.Current.System.CurrentSystem.SystemNumber, CLIQAPIFCode.Level3CKey, approverCKey.CLIQGroup, approverCKey.CLIQUID) == SameElementInsertedResult.OK)
                    {
                        sameElementInserted = true;
                        break;
                    }

                    LogManager.LogTechnical("Same element insertion failed");
                    result = MessageDialogManager.ShowInformation_Cancel_Retry(LanguageManager[LanguageKeyDefinitions.Message_SameElementInsertionFailed]);

                } while (result == Managers.MessageDialogs.Types.MessageDialogButtonType.Retry);
                // This is reached with false only when the user cancelled the retry dialog.
                if (!sameElementInserted)
                    return;

                // The approver CKey is authenticated on the Key port, separately from the
                // system-key login done earlier.
                loginResult = ServiceLocator.Current.GetService<IAuthenticationActions>().AuthenticateApproverCKey(CLIQAPIPDPort.Key);
                LogManager.LogTechnical("Approver ckey authentication result: " + loginResult);
                if (loginResult != CLIQAPICKeyAuthenticationResult.Authenticated)
                {
                    return;
                }
            }

            LockchartAccessSide requestedSide = LockchartAccessSide.Both;
            CylinderUtils cylinderUtils = new CylinderUtils();
            // Side resolution matches ReprogramCylinder, but the access check runs before the mode
            // check here. It also requires audit trails to be enabled in that side's options.
            if (cylinderUtils.IsSingleElectronic(cylinder))
            {
                switch (cylinder.Type)
                {
                    case CylinderType.EM:
                    case CylinderType.E_:
                        requestedSide = LockchartAccessSide.A;
                        break;
                    case CylinderType.ME:
                    case CylinderType._E:
                        requestedSide = LockchartAccessSide.B;
                        break;
                }
                // Check that the CKey may access the selected side
                if (!CheckRelevantKeyForAccesses(ProgramContext.Current.Authentication.AuthenticatedCKey, cylinder, requestedSide, true))
                {
                    MessageDialogManager.ShowInformation(LanguageManager[LanguageKeyDefinitions.Message_SelectedCKeyNotAllowed]);
                    return;
                }
                // Determine programming mode of selected side
                CLIQAPIProgrammingMode programmingMode = cylinder.ProgrammedModeA;
                // Only B reads ProgrammedModeB. For A and for Both, mode A is kept, and with Both
                // neither side's audit-trail flag is examined.
                if (requestedSide == LockchartAccessSide.B)
                {
                    if (!cylinder.COptionsB.AuditTrailEnabled)
                    {
                        LogManager.LogTechnical("ReadAuditTrail error: Audit Trails are not enabled.");
                        MessageDialogManager.ShowInformation(LanguageManager[LanguageKeyDefinitions.Message_CylindersAuditTrailNotEnabled]);
                        return;
                    }
                    programmingMode = cylinder.ProgrammedModeB;
                }
                else if (requestedSide == LockchartAccessSide.A)
                {
                    if (!cylinder.COptionsA.AuditTrailEnabled)
                    {
                        LogManager.LogTechnical("ReadAuditTrail error: Audit Trails are not enabled.");
                        MessageDialogManager.ShowInformation(LanguageManager[LanguageKeyDefinitions.Message_CylindersAuditTrailNotEnabled]);
                        return;
                    }
                }
                if (programmingMode != CLIQAPIProgrammingMode.Functional)
                {
                    LogManager.LogTechnical("ReprogramCylinder error: Cylinder not in programmable state.");
                    MessageDialogManager.ShowInformation(LanguageManager[LanguageKeyDefinitions.Message_CylinderNotInProgrammableState]);
                    return;
                }
            }
            else
            {
                // This is the same dialog-and-parameter exchange used by ReprogramCylinder. The
                // resulting side follows the same last-true-wins order.
                if (cylinderUtils.IsElectronic(cylinder, LockchartAccessSide.Both))
                {
                    if (ParameterManager.ExistsParameter<CylinderToReprogramParameter>())
                    {
                        ParameterManager.GetParameter<CylinderToReprogramParameter>();
                    }
                    ParameterManager.AddParameter(new CylinderToReprogramParameter(cylinder));
                    ViewManager.ShowViewDialog<ViewSelectCylinderSide>(ViewTitleDefinitions.SelectCylinderSide);
                    if (!ParameterManager.ExistsParameter<CylinderSideSelectedParameter>())
                        return;

                    CylinderSideSelectedParameter param = ParameterManager.GetParameter<CylinderSideSelectedParameter>();

                    if (param.ASide)
                        requestedSide = LockchartAccessSide.A;
                    if (param.BSide)
                        requestedSide = LockchartAccessSide.B;
                    if (param.ASide && param.BSide)
                        requestedSide = LockchartAccessSide.Both;
                }
                else
                {
                    if (cylinderUtils.IsElectronic(cylinder, LockchartAccessSide.A))
                        requestedSide = LockchartAccessSide.A;
                    if (cylinderUtils.IsElectronic(cylinder, LockchartAccessSide.B))
                        requestedSide = LockchartAccessSide.B;
                }
                // For Both, access on side A is tried first. Only when that fails is side B
                // checked, and the method stops only if both checks fail.
                if (requestedSide == LockchartAccessSide.Both)
                {
                    if (!CheckRelevantKeyForAccesses(ProgramContext.Current.Authentication.AuthenticatedCKey, cylinder, LockchartAccessSide.A, true))
                    {
                        if (!CheckRelevantKeyForAccesses(ProgramContext.Current.Authentication.AuthenticatedCKey, cylinder, LockchartAccessSide.B, false))
                        {
                            return;
                        }
                    }
                }
                else
                {
                    if (!CheckRelevantKeyForAccesses(ProgramContext.Current.Authentication.AuthenticatedCKey, cylinder, requestedSide, false))
                    {
                        return;
                    }
                }

                // Determine programming mode of selected side
                CLIQAPIProgrammingMode programmingMode = cylinder.ProgrammedModeA;
                // The audit-trail flag and mode rules are the same as in the single-electronic
                // branch: B checks COptionsB and mode B, A checks COptionsA, and Both checks
                // neither flag.
                if (requestedSide == LockchartAccessSide.B)
                {
                    if (!cylinder.COptionsB.AuditTrailEnabled)
                    {
                        LogManager.LogTechnical("ReadAuditTrail error: Audit Trails are not enabled.");
                        MessageDialogManager.ShowInformation(LanguageManager[LanguageKeyDefinitions.Message_CylindersAuditTrailNotEnabled]);
                        return;
                    }
                    programmingMode = cylinder.ProgrammedModeB;
                }
                else if (requestedSide == LockchartAccessSide.A)
                {
                    if (!cylinder.COptionsA.AuditTrailEnabled)
                    {
                        LogManager.LogTechnical("ReadAuditTrail error: Audit Trails are not enabled.");
                        MessageDialogManager.ShowInformation(LanguageManager[LanguageKeyDefinitions.Message_CylindersAuditTrailNotEnabled]);
                        return;
                    }
                }
                if (programmingMode != CLIQAPIProgrammingMode.Functional)
                {
                    LogManager.LogTechnical("ReprogramCylinder error: Cylinder not in programmable state.");
                    MessageDialogManager.ShowInformation(LanguageManager[LanguageKeyDefinitions.Message_CylinderNotInProgrammableState]);
                    return;
                }
            }

            // Select audit trail options
            ViewManager.ShowViewDialog<ViewSelectAuditTrailOptions>("ViewSelectAuditTrailOptions");
            if (!ParameterManager.ExistsParameter<AuditTrailOptionsParameter>())
                return;

            ICylinderJobsService cylinderJobsService = ServiceLocator.Current.GetService<ICylinderJobsService>();

            // Create audit trail jobs
            if (requestedSide == LockchartAccessSide.Both)
            {
                // Both sides get separate jobs. The delete-then-create pairs for A and B and the
                // cylinder status change commit together only when Complete is reached. An
                // exception before that leaves the scope uncompleted, so its work is rolled back
                // on dispose.
                using (TransactionScope ts = DatabaseManager.GenerateTransactionScope())
                {
                    AuditTrailOptionsParameter auditTrailOptions = ParameterManager.GetParameter<AuditTrailOptionsParameter>();
                    // One filter is built from the chosen options and serialized into both jobs,
                    // so A and B read with identical criteria.
                    JobExtraDataAuditTrailFilter filter = GetAuditTrailFilter(auditTrailOptions);

                    // Job slot 0 is looked up per side. An existing read job for the same
                    // cylinder, reason and side is deleted first, so at most one such job per side
                    // remains after this block.
                    Job existingJob = cylinderJobsService.GetCylinderJob(cylinder.IDSystem, cylinder.ID, JobType.AuditTrail, JobReason.ReadAuditTrail, 0, LockchartAccessSide.A);
                    if (existingJob != null)
                    {
                        cylinderJobsService.DeleteJob(existingJob);
                        LogManager.LogTechnical("Same cylinder job found, and deleted!");
                    }
                    ServiceLocator.Current.GetService<IJobActions>().CreateCylinderJob(cylinder, JobType.AuditTrail, JobReason.ReadAuditTrail, 0, LockchartAccessSide.A, filter.Serialize());

                    existingJob = cylinderJobsService.GetCylinderJob(cylinder.IDSystem, cylinder.ID, JobType.AuditTrail, JobReason.ReadAuditTrail, 0, LockchartAccessSide.B);
                    if (existingJob != null)
                    {
                        cylinderJobsService.DeleteJob(existingJob);
                        LogManager.LogTechnical("Same cylinder job found, and deleted!");
                    }
                    ServiceLocator.Current.GetService<IJobActions>().CreateCylinderJob(cylinder, JobType.AuditTrail, JobReason.ReadAuditTrail, 0, LockchartAccessSide.B, filter.Serialize());

                    // The status is raised to CylinderPlanned only from None. Any other job status
                    // already set on the cylinder is left untouched.
                    if (cylinder.JobElementStatus == JobElementStatus.None)
                    {
                        cylinder.JobElementStatus = JobElementStatus.CylinderPlanned;
                        ServiceLocator.Current.GetService<ICylindersService>().UpdateCylinder(cylinder);
                    }

                    // GenerateTransactionScope may return null, so Complete is called
                    // conditionally. Without a scope, the calls above are not grouped.
                    ts?.Complete();
                }
            }
            else
            {
                // In the single-side path, the existing-job lookup and filter building happen
                // before the transaction opens. Only the delete, create and status update run
                // inside it.
                Job existingJob = cylinderJobsService.GetCylinderJob(cylinder.IDSystem, cylinder.ID, JobType.AuditTrail, JobReason.ReadAuditTrail, 0, requestedSide);
                AuditTrailOptionsParameter auditTrailOptions = ParameterManager.GetParameter<AuditTrailOptionsParameter>();
                JobExtraDataAuditTrailFilter filter = GetAuditTrailFilter(auditTrailOptions);
                using (TransactionScope ts = DatabaseManager.GenerateTransactionScope())
                {
                    if (existingJob != null)
                    {
                        cylinderJobsService.DeleteJob(existingJob);
                        LogManager.LogTechnical("Same cylinder job found, and deleted!");
                    }
                    ServiceLocator.Current.GetService<IJobActions>().CreateCylinderJob(cylinder, JobType.AuditTrail, JobReason.ReadAuditTrail, 0, requestedSide, filter.Serialize());
                    if (cylinder.JobElementStatus == JobElementStatus.None)
                    {
                        cylinder.JobElementStatus = JobElementStatus.CylinderPlanned;
                        ServiceLocator.Current.GetService<ICylindersService>().UpdateCylinder(cylinder);
                    }
                    ts?.Complete();
                }
            }
            // Both paths end by asking the lockchart to refresh, so the newly planned jobs and
            // status become visible. A confirmation then follows.
            MessageManager.Send(new RefreshLockchartRequestMessage());
            MessageDialogManager.ShowInformation(LanguageManager[LanguageKeyDefinitions.Message_AuditTrailJobCreated]);
        }

        /// <summary>
        /// Single-electronic cylinders skip side selection. Other cylinders need a
        /// CylinderSideSelectedParameter before the list view opens, and the list view reads the
        /// cylinder from the parameter added below.
        /// </summary>
        public void ViewAuditTrail(Cylinder cylinder)
        {
            CylinderUtils cylinderUtils = new CylinderUtils();
            if (!cylinderUtils.IsSingleElectronic(cylinder))
            {
                // The check after this block runs even when no dialog was shown. A non-single
                // cylinder without electronics on both sides continues only if a selected-side
                // parameter already exists.
                if (cylinderUtils.IsElectronic(cylinder, LockchartAccessSide.Both))
                {
                    // In Support login mode, the side dialog is shown under CKey mode. The
                    // previous mode is restored right after the dialog closes.
                    LoginMode loginModeToRestore = ProgramContext.Current.LoginMode;
                    if (ProgramContext.Current.LoginMode == LoginMode.Support)
                        ProgramContext.Current.LoginMode = LoginMode.CKey;

                    ViewManager.ShowViewDialog<ViewSelectAuditTrailCylinderSide>(ViewTitleDefinitions.AuditTrailSelectCylinderSide);

                    ProgramContext.Current.LoginMode = loginModeToRestore;
                }
                if (!ParameterManager.ExistsParameter<CylinderSideSelectedParameter>())
                    return;
            }

            // Set parameters to be able to read them in the ViewCylinderAuditTrailList view
            ParameterManager.AddParameter(new CylinderAuditTrailCylinderParameter(cylinder));

            // Show window with audit trails
            LogManager.LogTechnical("View audit trail");
            // The list dialog is modal, so this call returns only after the user closes the
            // audit-trail window.
            ViewManager.ShowViewDialog<ViewCylinderAuditTrailList>(ViewTitleDefinitions.AuditTrailTitle);
        }
        /// <summary>
        /// Writes the given audit-trail rows to a CSV file chosen by the user, then confirms the
        /// export. Cancelling the save dialog ends the method without writing anything.
        /// </summary>
        public void ExportAuditTrailCSV(ObservableCollection<ViewAuditTrailCylinderItem> items, Cylinder cylinder)
        {
            DateTime now = DateTime.Now;
            // The suggested name joins the audit-trail label (spaces turned into underscores), the
            // cylinder label, the cylinder marking, the system number and the local time with
            // underscores. Date and time parts are not zero-padded, so month 3 and minute 5 appear
            // as "3" and "5" rather than "03" and "05". Spaces in the cylinder label or marking
            // are kept.
            string fileName = LanguageManager[LanguageKeyDefinitions.General_AuditTrail].Replace(' ', '_') + "_" + LanguageManager[LanguageKeyDefinitions.General_Cylinder] + "_" + cylinder.Marking + "_" + ProgramContext.Current.System.CurrentSystem.SystemNumber + "_" + string.Format(@"{0}-{1}-{2}_{3}_{4}_{5}", now.Year, now.Month, now.Day, now.Hour, now.Minute, now.Second);
            // The suggestion is placed in the My Documents location. The dialog returns the path
            // the user actually chose.
            string exportFileName = FileDialogManager.SaveCSVDialog(Path.Combine(LocationManager.GetMyDocumentsLocation(), fileName + @".csv"));

            if (string.IsNullOrEmpty(exportFileName))
                return;

            // Opening the StreamWriter this way overwrites an existing file at that path rather
            // than appending to it.
            using (StreamWriter writer = new StreamWriter(exportFileName))
            {
                // With InvariantCulture, numbers and dates are written the same way on any
                // machine. The final false leaves the writer not open, so disposing the CsvWriter
                // also closes the underlying stream.
                using (CsvWriter csv = new CsvWriter(writer, CultureInfo.InvariantCulture, false))
                {
                    // CsvHelper writes a header row from the item type's public members, then one
                    // line per item in collection order. An empty collection yields a header-only
                    // file.
                    csv.WriteRecords(items);
                }
            }

            // The confirmation is shown only after both writers have been disposed, so the file is
            // complete on disk by then.
            MessageDialogManager.ShowInformation(LanguageManager[LanguageKeyDefinitions.Message_AuditTrailExportToFile]);
        }
        #endregion
    }
}
