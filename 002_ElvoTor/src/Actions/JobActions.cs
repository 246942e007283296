/*
 * Creates, lists and deletes jobs for cylinders and dynamic keys, and moves cylinder jobs to and
 * from the authenticated CKey. A cylinder job starts Planned. Sending turns its generated tasks
 * into CKey task writes, stores a CKeyTask row with each returned task mark and sets the job
 * Pending. Receiving reads those marks back, deletes and processes jobs whose tasks all ran, and
 * sets the rest back to Planned. Each long operation shows a progress view whose callback runs a
 * Finish method; that method stores its counts in a result parameter, which the public method
 * reads after the view call.
 */
using ElvoTor.Actions.Base;
using ElvoTor.Actions.Interfaces;
using ElvoTor.CLIQ.CLIQObjects;
using ElvoTor.CLIQApi;
using ElvoTor.CLIQApi.Interfaces;
using ElvoTor.CLIQApi.Parts.DataModel.Commands;
using ElvoTor.CLIQApi.Types;
using ElvoTor.Common.Managers.Language.Objects.Classes;
using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.Managers.MessageDialogs;
using ElvoTor.Managers.MessageDialogs.Types;
using ElvoTor.Messages;
using ElvoTor.Messages.Jobs;
using ElvoTor.Messages.Lockchart;
using ElvoTor.Parameters;
using ElvoTor.Parameters.Jobs;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.Accesses;
using ElvoTor.Types.CKeys;
using ElvoTor.Types.CKeyTasks;
using ElvoTor.Types.Jobs;
using ElvoTor.Types.Lockchart;
using ElvoTor.UIModel.CKeyTasks;
using ElvoTor.UIModel.Cylinders;
using ElvoTor.UIModel.ViewProgressTasks;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.Jobs;
using ElvoTor.Utils.Jobs.JobProcessors;
using ElvoTor.Utils.Jobs.JobRemovers;
using ElvoTor.Utils.Jobs.JobTaskGenerators;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace ElvoTor.Actions
{
    /// <summary>
    /// The only state kept between calls is four lazily filled helper fields. Every operation
    /// otherwise works on its arguments and on services fetched from ServiceLocator when it runs.
    /// </summary>
    public class JobActions : ActionsBase, IJobActions
    {
        #region Variables
        /// <summary>
        /// Holds the progress view service after the first read of ProgressViewActions. Every
        /// Finish method reports progress and closes its view through this same instance.
        /// </summary>
        private IProgressViewActions _progressViewActions;
        /// <summary>
        /// Created on first use and then reused for every job. GetListWithTaskInformation asks it
        /// for the CKey tasks behind each cylinder job.
        /// </summary>
        private JobTaskGenerator _jobTaskGenerator;
        /// <summary>
        /// Created on first use and then reused. FinishReceiveCylinderTasksFromCKey hands it each
        /// job whose tasks all ran, together with the job count for that job's cylinder.
        /// </summary>
        private JobProcessor _jobProcessor;
        #endregion

        #region Variables (services)

        /// <summary>
        /// Filled on the first read of CKeysService. Only CheckMasterGroupSIDVersionWrong reads it,
        /// when a Level3CKey group is added to a LOAK.
        /// </summary>
        private ICKeysService _cKeysService;
        #endregion

        #region Constructors
        /// <summary>
        /// Resolves nothing, so building the object needs no registered services. The properties
        /// below fetch or create their dependencies the first time they are read.
        /// </summary>
        public JobActions()
        {
        }

        #endregion

        #region Properties
        /// <summary>
        /// Resolves IProgressViewActions on the first read and returns the cached value afterwards.
        /// A null result from the locator is not cached, so the lookup is repeated on the next
        /// read.
        /// </summary>
        private IProgressViewActions ProgressViewActions
        {
            get
            {
                if (this._progressViewActions == null)
                {
                    this._progressViewActions = ServiceLocator.Current.GetService<IProgressViewActions>();
                }

                return this._progressViewActions;
            }
        }

        /// <summary>
        /// Same lazy lookup as ProgressViewActions: the first read asks ServiceLocator, and later
        /// reads return the stored reference.
        /// </summary>
        private ICKeysService CKeysService
        {
            get
            {
                if (this._cKeysService == null)
                {
                    this._cKeysService = ServiceLocator.Current.GetService<ICKeysService>();
                }

                return this._cKeysService;
            }
        }

        /// <summary>
        /// Builds the generator on the first read. The same instance then serves every job of every
        /// send run made by this object.
        /// </summary>
        private JobTaskGenerator JobTaskGenerator
        {
            get
            {
                if (this._jobTaskGenerator == null)
                {
                    this._jobTaskGenerator = new JobTaskGenerator();
                }

                return this._jobTaskGenerator;
            }
        }

        /// <summary>
        /// Builds the processor on the first read and keeps it, so all received jobs of this
        /// object's runs go through one instance.
        /// </summary>
        private JobProcessor JobProcessor
        {
            get
            {
                if (this._jobProcessor == null)
                {
                    this._jobProcessor = new JobProcessor();
                }

                return this._jobProcessor;
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Removes every planned job on both sides of the cylinder. Jobs of any other status are
        /// not read here and stay as they are.
        /// </summary>
        public void DeletePlannedJobsForCylinder(Cylinder cylinder)
        {
            ICylinderJobsService cylinderJobsService = ServiceLocator.Current.GetService<ICylinderJobsService>();
            JobRemover jobRemover = new JobRemover();

            // The service is asked once per side. The B jobs are then appended to the A
            // collection, so one loop removes both. For example, 2 A jobs and 3 B jobs give 5
            // removals.
            ObservableCollection<Job> cylinderAJobs = cylinderJobsService.GetPlannedJobsByCylinder(cylinder, LockchartAccessSide.A);
            ObservableCollection<Job> cylinderBJobs = cylinderJobsService.GetPlannedJobsByCylinder(cylinder, LockchartAccessSide.B);

            // Taken before the loop, so the bound is fixed at the B count when the copying starts.
            int numCylinderJobs = cylinderBJobs.Count;

            for (int i = 0; i < numCylinderJobs; i++)
            {
                cylinderAJobs.Add(cylinderBJobs[i]);
            }

            // Re-read after the merge, so the removal loop covers both sides.
            numCylinderJobs = cylinderAJobs.Count;

            string deleteString = this.LanguageManager[LanguageItemsListJobGlobal._3_JOB_DELETING];

            for (int i = 0; i < numCylinderJobs; i++)
            {
                Job auxJob = cylinderAJobs[i];

                // JobRemover does the actual removal, one job at a time. No confirmation dialog is
                // shown and no refresh message is sent from here.
                jobRemover.RemoveCylinderJob(auxJob);
            }
        }

        /// <summary>
        /// Builds the job list rows: one row per cylinder, side group and status, with TaskQty
        /// holding the group size. The rows come back sorted by cylinder ID, and for a non-Master
        /// CKey, Planned rows that its accesses forbid are marked NotAllowed.
        /// </summary>
        public ObservableCollection<Job> GetCylinderJobsBySystem(int idSystem)
        {
            ObservableCollection<Job> tasks = new ObservableCollection<Job>();
            ObservableCollection<Job> summarizedJobs = new ObservableCollection<Job>();

            // All cylinder jobs of the system, of every status, are the input. The grouping below
            // decides which of them become visible rows.
            ObservableCollection<Job> auxJobs = ServiceLocator.Current.GetService<ICylinderJobsService>().GetCylinderJobsBySystem(idSystem);

            List<JobListCylinderItem> calculusJobs = new List<JobListCylinderItem>();

            int numJobs = auxJobs.Count;

            for (int i = 0; i < numJobs; i++)
            {
                Job auxJob = auxJobs[i];

                JobListCylinderItem jobItem = new JobListCylinderItem(auxJob.Cylinder, auxJob.CylinderSide, auxJob.Status, auxJob);

                // Jobs are grouped by cylinder ID, side (B, or A and Both) and status. The first
                // job of each group stands for the group, and TaskQty counts its members.
                Job sameJob = CheckSameJob(calculusJobs, jobItem);

                // The matching row's job counts one more member. The current job is not added, so
                // only the first job of each group reaches the result.
                if (sameJob != null)
                {
                    sameJob.TaskQty++;
                }
                else
                {
                    calculusJobs.Add(jobItem);

                    // The group's first job becomes the visible row and starts its count at 1.
                    // Each later match raises it, so three Planned A-side jobs on one cylinder
                    // give TaskQty 3.
                    auxJob.TaskQty = 1;

                    summarizedJobs.Add(auxJob);
                }
            }

            // OrderBy is stable, so rows with the same IDElement keep the order in which their
            // groups first appeared.
            foreach (Job job in summarizedJobs.OrderBy(j => j.IDElement).ToList())
            {
                JobStatus jobStatus = job.Status;

                if (jobStatus == JobStatus.Planned)
                {
                    // Planned jobs must be checked to see if the same becomes 'not allowed' when filtering by CKey.

                    if (ProgramContext.Current.Authentication.AuthenticatedCKey.Type != CKeyType.Master)
                    {
                        // The access is looked up by the cylinder's AccessesIndex and the row's
                        // side. Only CKeyOFF changes the status; any other access leaves the row
                        // Planned.
                        if (ProgramContext.Current.Authentication.CKeyAccesses.GetAccess(job.Cylinder.AccessesIndex, job.CylinderSide) == AccessType.CKeyOFF)
                        {
                            jobStatus = JobStatus.NotAllowed;
                        }
                    }
                }

                // The status is written back on the Job object itself, so the NotAllowed mark
                // travels with the row into later calls such as sending or deleting.
                job.Status = jobStatus;

                tasks.Add(job);
            }

            return tasks;
        }

        /// <summary>
        /// Returns clones of the dynamic key jobs, one per key and status. Each later job with the
        /// same key and status raises TaskQty on the first clone. Audit trail reads for keys with
        /// AutomaticAT set are left out.
        /// </summary>
        public ObservableCollection<Job> GetDynamicKeyJobsBySystem(int idSystem)
        {
            ObservableCollection<Job> summarizedJobs = new ObservableCollection<Job>();

            // Every dynamic key job of the system is read, whatever its status. The filtering
            // below is what shapes the list.
            ObservableCollection<Job> auxJobs = ServiceLocator.Current.GetService<IDynamicKeyJobsService>().GetDynamicKeyJobsBySystem(idSystem);
            
            foreach (Job auxJob in auxJobs)
            {
                bool canBeAdded = true;

                // A continue inside a switch acts on the enclosing foreach. An automatic audit
                // trail job is therefore skipped entirely and never counted in any row.
                switch (auxJob.Reason)
                {
                    case JobReason.ReadAuditTrail:
                        if (auxJob.ElectronicKey.AutomaticAT)
                        {
                            continue;
                        }
                        break;
                }

                // Rows match on key ID and status only, so a key's Pending access job and Pending
                // validity job share one row. Because a row is added only when nothing matched, at
                // most one row can match here.
                foreach (Job workJob in summarizedJobs)
                {
                    if ((auxJob.IDElement == workJob.IDElement) && (auxJob.Status == workJob.Status))
                    {
                        canBeAdded = false;
                        workJob.TaskQty++;
                    }
                }

                if (canBeAdded)
                {
                    // A clone is stored, so the TaskQty raises above change the returned rows and
                    // not the jobs the service returned.
                    summarizedJobs.Add(auxJob.CloneEntity());
                }
            }

            return summarizedJobs;
        }

        /// <summary>
        /// Stops at the first Pending cylinder job of the system. Planned, NotAllowed or other
        /// statuses never make it return true.
        /// </summary>
        public bool AreThereCylinderJobsPending(int idSystem)
        {
            foreach (Job job in ServiceLocator.Current.GetService<ICylinderJobsService>().GetCylinderJobsBySystem(idSystem))
            {
                if (job.Status == JobStatus.Pending)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Counts the service's full list, before the AutomaticAT filter that
        /// GetDynamicKeyJobsBySystem applies. A key with only automatic audit trail jobs still
        /// makes this true.
        /// </summary>
        public bool AreThereDynamicKeyJobs(int idSystem)
        {
            int numJobs = ServiceLocator.Current.GetService<IDynamicKeyJobsService>().GetDynamicKeyJobsBySystem(idSystem).Count;

            if (numJobs > 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Same as the full overload, with no extra data attached to the job.
        /// </summary>
        public void CreateCylinderJob(Cylinder cylinder, JobType jobType, JobReason reason, int idAuxElement, LockchartAccessSide cylinderSide)
        {
            CreateCylinderJob(cylinder, jobType, reason, idAuxElement, cylinderSide, null);
        }

        /// <summary>
        /// Stores one new Planned cylinder job and asks the notification views to refresh. The job
        /// is not sent anywhere yet; SendCylinderTasksToCKey picks it up later.
        /// </summary>
        public void CreateCylinderJob(Cylinder cylinder, JobType jobType, JobReason reason, int idAuxElement, LockchartAccessSide cylinderSide, byte[] extraData)
        {
            this.LogManager.LogTechnical("Generating cylinder job for key group ..." + idAuxElement.ToString() + ".");

            ISystemCountersService systemCountersService = ServiceLocator.Current.GetService<ISystemCountersService>();
            ICylinderJobsService cylinderJobsService = ServiceLocator.Current.GetService<ICylinderJobsService>();

            // The ID is taken for the cylinder's system and the counters are updated at once,
            // before the job is built. An exception later in this method therefore leaves that ID
            // used.
            int idJob = systemCountersService.GetNextIDJob(cylinder.IDSystem);
            systemCountersService.UpdateSystemCounters();

            Job job = new Job();
            job.ID = idJob;
            job.IDSystem = cylinder.IDSystem;
            job.ElementType = JobElement.Cylinder;
            // IDElement holds the cylinder ID. FinishSendCylinderTasksToCKey keys its per-run
            // cylinder cache on this value.
            job.IDElement = cylinder.ID;
            job.CreationDateTime = DateTime.Now;
            // Cylinder jobs begin as Planned. Only a successful send turns them Pending, and a
            // failed receive turns them back.
            job.Status = JobStatus.Planned;
            job.Type = jobType;
            job.Reason = reason;
            job.IDAuxElement = idAuxElement;
            job.CylinderSide = cylinderSide;
            job.ExtraData = extraData;

            cylinderJobsService.CreateCylinderJob(job);

            // Process is used here, as in the receive and delete paths. Send is used for the
            // refreshes at the end of the send path.
            this.MessageManager.Process<RefreshJobNotificationsMessage>(new RefreshJobNotificationsMessage());

            this.LogManager.LogTechnical("Job created.");
        }

        /// <summary>
        /// Passes no extra data. The side and the auxiliary element are stored on the job as given.
        /// </summary>
        public void CreateDynamicKeyAccessesJob(ElectronicKey dynamicKey, JobType jobType, JobReason reason, int idAuxElement, LockchartAccessSide cylinderSide)
        {
            this.CreateDynamicKeyJob(dynamicKey, jobType, reason, idAuxElement, cylinderSide, null);
        }

        /// <summary>
        /// Audit trail, validity and schedule jobs all go through CreateDynamicKeyJob with
        /// auxiliary element 0 and side None. They differ only in the type, reason and extra data
        /// the caller gives.
        /// </summary>
        public void CreateElectronicKeyReadAuditTrailJob(ElectronicKey dynamicKey, JobType jobType, JobReason reason, byte[] extraData)
        {
            this.CreateDynamicKeyJob(dynamicKey, jobType, reason, 0, LockchartAccessSide.None, extraData);
        }

        public void CreateElectronicKeyUpdateValidityJob(ElectronicKey electronicKey, JobType jobType, JobReason reason, byte[] extraData)
        {
            this.CreateDynamicKeyJob(electronicKey, jobType, reason, 0, LockchartAccessSide.None, extraData);
        }

        public void CreateElectronicKeyUpdateScheduleJob(ElectronicKey electronicKey, JobType jobType, JobReason reason, byte[] extraData)
        {
            this.CreateDynamicKeyJob(electronicKey, jobType, reason, 0, LockchartAccessSide.None, extraData);
        }

        /// <summary>
        /// Builds a dynamic key job the same way CreateCylinderJob builds a cylinder job, with the
        /// key's system and ID. Unlike a cylinder job, it starts Pending.
        /// </summary>
        public void CreateDynamicKeyJob(ElectronicKey dynamicKey, JobType jobType, JobReason reason, int idAuxElement, LockchartAccessSide cylinderSide, byte[] extraData)
        {
            this.LogManager.LogTechnical("Generating electronic key job (for AT, Time Sync, Access, Validity) for key group ..." + idAuxElement.ToString() + ".");

            ISystemCountersService systemCountersService = ServiceLocator.Current.GetService<ISystemCountersService>();
            IDynamicKeyJobsService dynamicKeyJobsService = ServiceLocator.Current.GetService<IDynamicKeyJobsService>();

            int idJob = systemCountersService.GetNextIDJob(dynamicKey.IDSystem);
            systemCountersService.UpdateSystemCounters();

            Job job = new Job();
            job.ID = idJob;
            job.IDSystem = dynamicKey.IDSystem;
            job.ElementType = JobElement.DynamicKey;
            job.IDElement = dynamicKey.ID;
            job.CreationDateTime = DateTime.Now;
            // No Planned stage exists for key jobs, so a new key job is Pending straight away.
            job.Status = JobStatus.Pending;
            job.Type = jobType;
            job.Reason = reason;
            job.IDAuxElement = idAuxElement;
            job.CylinderSide = cylinderSide;
            job.ExtraData = extraData;

            dynamicKeyJobsService.CreateDynamicKeyJob(job);

            this.MessageManager.Process<RefreshJobNotificationsMessage>(new RefreshJobNotificationsMessage());

            this.LogManager.LogTechnical("Job created.");
        }

        /// <summary>
        /// Sends the planned jobs behind the given rows to the authenticated CKey. A not-inserted
        /// key, a failed authentication or a key in cylinder firmware update mode each end the
        /// method before any work.
        /// </summary>
        public void SendCylinderTasksToCKey(ObservableCollection<Job> summarizedJobs)
        {
            IAuthenticationActions authenticationActions = ServiceLocator.Current.GetService<IAuthenticationActions>();

            try
            {
                this.LogManager.LogTechnical("Sending cylinder jobs to CKey.");

                // Both checks use the system key port. Failure here returns without a dialog, so
                // any message for the user has to come from the authentication actions.
                if (!authenticationActions.IsAuthenticatedCKeyInserted(CLIQAPIPDPort.SystemKey))
                {
                    return;
                }

                // Runs again even though the key was already found inserted. Any result other than
                // Authenticated ends the send.
                if (authenticationActions.AuthenticateCurrentCKey(CLIQAPIPDPort.SystemKey, true) != CLIQAPICKeyAuthenticationResult.Authenticated)
                {
                    return;
                }

                ICLIQAPI cliqAPI = ServiceLocator.Current.GetService<ICLIQAPI>();

                CKey auxCKey = ServiceLocator.Current.GetService<ICKeysService>().GetCKeyByID(ProgramContext.Current.Authentication.AuthenticatedCKey.IDSystem, ProgramContext.Current.Authentication.AuthenticatedCKey.ID);

                // A CKey missing from the database skips the mode check and lets the send go on.
                if (auxCKey != null)
                {
                    if (auxCKey.UpgradeCylinderFirmwaresMode)
                    {
                        this.LogManager.LogTechnical("CKey is in cylinder firmware update mode.");

                        MessageDialogManager.ShowInformation(this.LanguageManager[LanguageItemsListCKeys._44_PLUG_KEY_NORMALMODE]);

                        return;
                    }
                }

                // FinishSendCylinderTasksToCKey runs as the view's callback. The result parameter
                // is read right after this call, so the code relies on that callback having
                // finished by the time ShowProgressView returns.
                this.ProgressViewActions.ShowProgressView(ViewProgressTaskIDs.SendTasksToCKey, this.LanguageManager[LanguageItemsListGenericAppTitles._901_PROGRESS_VIEW], false, this.LanguageManager[LanguageItemsListJobMessages._600_SEND_JOBS_TO_CKEY], () =>
                {
                    this.FinishSendCylinderTasksToCKey(summarizedJobs);
                }, true);

                // The Finish method stores this parameter only after its outer try completes. When
                // it threw instead, the parameter is missing and the generic error is shown.
                if (this.ParameterManager.ExistsParameter<SendJobsToCKeyResultParameter>())
                {
                    this.LogManager.LogTechnical("Send jobs to CKey result parameter exists.");

                    SendJobsToCKeyResultParameter sendJobsToCKeyResultParameter = this.ParameterManager.GetParameter<SendJobsToCKeyResultParameter>();

                    if (sendJobsToCKeyResultParameter.ToDoListItems != null)
                    {
                        this.LogManager.LogTechnical("Message is not null.");

                        // The dialog and the to-do report appear only when the to-do list has
                        // entries, that is when at least one job was sent or one cylinder was
                        // turned away for list size. A run where every job failed to send shows
                        // neither.
                        if (sendJobsToCKeyResultParameter.ToDoListItems.Count > 0)
                        {
                            this.ShowJobsToCKeySentMessage(sendJobsToCKeyResultParameter.JobsSentToCKey, sendJobsToCKeyResultParameter.JobsWithErrors, sendJobsToCKeyResultParameter.JobsDidNotFit, sendJobsToCKeyResultParameter.JobsNotEnoughListSizeLOAK, sendJobsToCKeyResultParameter.JobsNotEnoughListSizeLOUK, sendJobsToCKeyResultParameter.JobsWrongCOptions);

                            this.ReportManager.GenerateToDoListReport(sendJobsToCKeyResultParameter.ToDoListItems);
                        }
                    }
                }
                else
                {
                    MessageDialogManager.ShowError(this.LanguageManager[LanguageItemsListJobMessages._602_SEND_JOBS_GENERIC_ERROR]);
                }

                // Both refreshes are sent whatever the outcome, so the lockchart and the job list
                // show the new Pending statuses.
                this.MessageManager.Send<RefreshLockchartRequestMessage>(new RefreshLockchartRequestMessage());
                this.MessageManager.Send<RefreshJobListRequestMessage>(new RefreshJobListRequestMessage());
            }
            catch (Exception ex)
            {
                // Only exceptions raised outside the progress view's own handling reach this
                // point. They are logged and the generic error text is shown.
                this.LogManager.LogException(ex);

                MessageDialogManager.ShowInformation(this.LanguageManager[LanguageItemsListJobMessages._602_SEND_JOBS_GENERIC_ERROR]);
            }
        }

        /// <summary>
        /// Reads back the tasks that earlier sends left on the authenticated CKey and settles the
        /// jobs behind them. The guards are the same as for sending: the key must be inserted,
        /// authenticated and not in firmware update mode.
        /// </summary>
        public void ReceiveCylinderTasksFromCKey()
        {
            IAuthenticationActions authenticationActions = ServiceLocator.Current.GetService<IAuthenticationActions>();

            try
            {
                this.LogManager.LogTechnical("Receiving tasks from CKey.");

                if (!authenticationActions.IsAuthenticatedCKeyInserted(CLIQAPIPDPort.SystemKey))
                {
                    return;
                }

                if (authenticationActions.AuthenticateCurrentCKey(CLIQAPIPDPort.SystemKey, true) != CLIQAPICKeyAuthenticationResult.Authenticated)
                {
                    return;
                }

                // Same lookup as on the send path: only a stored CKey with the update mode flag
                // set stops the receive.
                CKey auxCKey = ServiceLocator.Current.GetService<ICKeysService>().GetCKeyByID(ProgramContext.Current.Authentication.AuthenticatedCKey.IDSystem, ProgramContext.Current.Authentication.AuthenticatedCKey.ID);

                if (auxCKey != null)
                {
                    if (auxCKey.UpgradeCylinderFirmwaresMode)
                    {
                        this.LogManager.LogTechnical("CKey is in cylinder firmware update mode.");

                        MessageDialogManager.ShowInformation(this.LanguageManager[LanguageItemsListCKeys._44_PLUG_KEY_NORMALMODE]);

                        return;
                    }
                }

                // FinishReceiveCylinderTasksFromCKey runs inside the view. It stores
                // ReceiveJobsFromCKeyResultParameter only when its outer try completes.
                this.ProgressViewActions.ShowProgressView(ViewProgressTaskIDs.ReceiveTasksFromCKey, this.LanguageManager[LanguageItemsListGenericAppTitles._901_PROGRESS_VIEW], false, this.LanguageManager[LanguageItemsListJobMessages._606_RECEIVE_JOBS_FROM_CKEY_PROGRESS], () =>
                    {
                        this.FinishReceiveCylinderTasksFromCKey();
                    }, true);

                if (this.ParameterManager.ExistsParameter<ReceiveJobsFromCKeyResultParameter>())
                {
                    ReceiveJobsFromCKeyResultParameter receiveJobsFromCKeyResultParameter = this.ParameterManager.GetParameter<ReceiveJobsFromCKeyResultParameter>();

                    // The per-cylinder items, already given their final results by
                    // DefineCylinderListResult, drive both the summary dialog and the report.
                    this.ShowReceivedJobsMessages(receiveJobsFromCKeyResultParameter.NumTotalJobs, receiveJobsFromCKeyResultParameter.ReceivedJobsListItems);

                    this.ReportManager.GenerateReceiveJobsListResultReport(receiveJobsFromCKeyResultParameter.ReceivedJobsListItems);
                }
                else
                {
                    MessageDialogManager.ShowError(this.LanguageManager[LanguageItemsListJobMessages._607_RECEIVE_JOBS_FROM_CKEY_GENERIC_RESULT]);
                }

                // Lockchart, job list and notifications are all refreshed, because the receive can
                // delete jobs, recreate them and change cylinder statuses.
                this.MessageManager.Process<RefreshLockchartRequestMessage>(new RefreshLockchartRequestMessage());
                this.MessageManager.Process<RefreshJobListRequestMessage>(new RefreshJobListRequestMessage());
                this.MessageManager.Process<RefreshJobNotificationsMessage>(new RefreshJobNotificationsMessage());
            }
            catch (Exception ex)
            {
                this.LogManager.LogException(ex);
            }
        }

        /// <summary>
        /// Deletes all planned jobs behind the given rows. With auto set, no confirmation is asked
        /// and no success dialog is shown, but the error dialog still appears when the result
        /// parameter is missing.
        /// </summary>
        public void DeleteCylinderJobs(ObservableCollection<Job> summarizedJobs, bool auto = false)
        {
            try
            {
                this.LogManager.LogTechnical("Trying to delete cylinder jobs.");

                // Any answer other than OK, such as Cancel or closing the dialog, ends the method
                // before anything is deleted.
                if (!auto)
                {
                    if (MessageDialogManager.ShowQuestion_Cancel_OK(LanguageManager[LanguageItemsListGenericMessages._20_ASK_CANCEL]) != MessageDialogButtonType.OK)
                    {
                        return;
                    }
                }

                // FinishDeleteCylinderJobs does the removal. It always stores a result with both
                // flags false once its try completes.
                this.ProgressViewActions.ShowProgressView(ViewProgressTaskIDs.DeleteCylinderJobs, this.LanguageManager[LanguageItemsListGenericAppTitles._901_PROGRESS_VIEW], false, this.LanguageManager[LanguageItemsListJobMessages._608_DELETING_CYLINDER_JOBS], () =>
                {
                    this.FinishDeleteCylinderJobs(summarizedJobs);
                }, true);

                if (this.ParameterManager.ExistsParameter<DeleteJobsResultParameter>())
                {
                    DeleteJobsResultParameter deleteJobsResultParameter = this.ParameterManager.GetParameter<DeleteJobsResultParameter>();

                    // Cylinder deletion sets neither flag, so the success text follows directly
                    // from the parameter existing.
                    if (!auto)
                    {
                        MessageDialogManager.ShowInformation(this.LanguageManager[LanguageItemsListJobMessages._609_DELETE_JOBS_GENERIC_RESULT]);
                    }
                }
                else
                {
                    MessageDialogManager.ShowError(this.LanguageManager[LanguageItemsListJobMessages._611_DELETE_JOBS_GENERIC_ERROR]);
                }

                this.MessageManager.Process<RefreshLockchartRequestMessage>(new RefreshLockchartRequestMessage());
                this.MessageManager.Process<RefreshJobListRequestMessage>(new RefreshJobListRequestMessage());
                this.MessageManager.Process<RefreshJobNotificationsMessage>(new RefreshJobNotificationsMessage());
            }
            catch (Exception ex)
            {
                this.LogManager.LogException(ex);
            }
        }

        /// <summary>
        /// Deletes all jobs of the keys behind the given rows. Jobs already sent to a controller
        /// are removed there first. Confirmation and the success text follow the auto flag, as in
        /// DeleteCylinderJobs.
        /// </summary>
        public void DeleteKeyJobs(ObservableCollection<Job> summarizedJobs, bool auto = false)
        {
            try
            {
                this.LogManager.LogTechnical("Trying to delete key jobs.");

                if (!auto)
                {
                    if (MessageDialogManager.ShowQuestion_Cancel_OK(LanguageManager[LanguageItemsListGenericMessages._20_ASK_CANCEL]) != MessageDialogButtonType.OK)
                    {
                        return;
                    }
                }

                this.ProgressViewActions.ShowProgressView(ViewProgressTaskIDs.DeleteKeyJobs, this.LanguageManager[LanguageItemsListGenericAppTitles._901_PROGRESS_VIEW], false, this.LanguageManager[LanguageItemsListJobMessages._608_DELETING_CYLINDER_JOBS], () =>
                {
                    this.FinishDeleteKeyJobs(summarizedJobs);
                }, true);

                // FinishDeleteKeyJobs stores this parameter only when its try completes. When it
                // threw, the parameter is missing and the error text below is shown.
                if (this.ParameterManager.ExistsParameter<DeleteJobsResultParameter>())
                {
                    DeleteJobsResultParameter deleteJobsResultParameter = this.ParameterManager.GetParameter<DeleteJobsResultParameter>();

                    if (!auto)
                    {
                        // Success shows only when neither flag is set, and a controller error
                        // shows its own text. A cancelled result without a controller error shows
                        // nothing at all.
                        if (!deleteJobsResultParameter.Cancelled && !deleteJobsResultParameter.ErrorInController)
                        {
                            MessageDialogManager.ShowInformation(this.LanguageManager[LanguageItemsListJobMessages._609_DELETE_JOBS_GENERIC_RESULT]);
                        }
                        else if (deleteJobsResultParameter.ErrorInController)
                        {
                            MessageDialogManager.ShowInformation(this.LanguageManager[LanguageItemsListJobMessages._638_DELETE_JOBS_GENERIC_RESULT]);
                        }
                    }
                }
                else
                {
                    MessageDialogManager.ShowError(this.LanguageManager[LanguageItemsListJobMessages._611_DELETE_JOBS_GENERIC_ERROR]);
                }

                this.MessageManager.Process<RefreshLockchartRequestMessage>(new RefreshLockchartRequestMessage());
                this.MessageManager.Process<RefreshJobListRequestMessage>(new RefreshJobListRequestMessage());
                this.MessageManager.Process<RefreshJobNotificationsMessage>(new RefreshJobNotificationsMessage());
            }
            catch (Exception ex)
            {
                this.LogManager.LogException(ex);
            }
        }
        #endregion  

        #region Internal Methods

        /// <summary>
        /// Returns the row job of the first list item with the same cylinder ID, side group and
        /// status, or null. The search is linear and runs once per job, so the grouping cost grows
        /// with the square of the job count. For example, (cylinder 7, A, Planned) and (cylinder 7,
        /// Both, Planned) share one row, while (cylinder 7, B, Planned) gets its own.
        /// </summary>
        private Job CheckSameJob(List<JobListCylinderItem> list, JobListCylinderItem item)
        {
            int numListItems = list.Count;

            for (int i = 0; i < numListItems; i++)
            {
                JobListCylinderItem auxItem = list[i];

                if (auxItem.Cylinder.ID == item.Cylinder.ID)
                {
                    // A and Both stand in one row, as GetPlannedJobsByCylinder reads them.
                    if ((auxItem.Side == LockchartAccessSide.B) == (item.Side == LockchartAccessSide.B))
                    {
                        // Status has to match as well, so Pending and Planned jobs of the same
                        // cylinder side show as separate rows.
                        if (auxItem.JobStatus == item.JobStatus)
                        {
                            return auxItem.Job;
                        }
                    }
                }
            }

            // Null tells GetCylinderJobsBySystem to start a new row with the current job.
            return null;
        }


               
        #region Send Cylinder Jobs

        /// <summary>
        /// Builds the summary dialog after a send. Each nonzero count adds its own paragraph, and
        /// the error paragraph comes last.
        /// </summary>
        private void ShowJobsToCKeySentMessage(int numJobsSentToCKey, int numJobsWithErrors, int numJobsDidNotFitInCKey, int numJobsNotEnoughListSizeLOAK, int numJobsNotEnoughListSizeLOUK, int numJobsWrongCOptions)
        {
            // When nothing failed and nothing was turned away, this text is shown and the method
            // ends, whatever numJobsSentToCKey holds.
            if (numJobsWithErrors == 0)
            {
                if ((numJobsDidNotFitInCKey == 0) && (numJobsNotEnoughListSizeLOAK == 0) && (numJobsNotEnoughListSizeLOUK == 0) && (numJobsWrongCOptions == 0))
                {
                    MessageDialogManager.ShowInformation(this.LanguageManager[LanguageItemsListJobMessages._612_SEND_JOBS_GENERIC_RESULT_NOJOBS]);

                    return;
                }
            }

            if ((numJobsSentToCKey == 0) && (numJobsWithErrors == 0) && (numJobsDidNotFitInCKey == 0) && (numJobsNotEnoughListSizeLOAK == 0) && (numJobsNotEnoughListSizeLOUK == 0) && (numJobsWrongCOptions == 0))
            {
                MessageDialogManager.ShowInformation(this.LanguageManager[LanguageItemsListJobMessages._613_SEND_JOBS_NOTHING_TO_BE_DONE]);

                return;
            }

            string message = "";

            if (numJobsSentToCKey > 0)
            {
                // Each paragraph ends with two line breaks, so the parts appear as separate
                // paragraphs in the order they are written.
                message = string.Format(this.LanguageManager[LanguageItemsListJobMessages._614_SEND_JOBS_GENERIC_RESULT], numJobsSentToCKey) + Environment.NewLine + Environment.NewLine;
            }

            if (numJobsDidNotFitInCKey > 0)
            {
                message = message + string.Format(this.LanguageManager[LanguageItemsListJobMessages._617_SEND_JOBS_GENERIC_RESULT_NO_FIT_CKEY], numJobsDidNotFitInCKey) + Environment.NewLine + Environment.NewLine;
            }

            if (numJobsNotEnoughListSizeLOAK > 0)
            {
                message = message + string.Format(this.LanguageManager[LanguageItemsListJobMessages._618_SEND_JOBS_GENERIC_RESULT_NOT_ENOUGH_LIST_SIZE_LOAK], numJobsNotEnoughListSizeLOAK) + Environment.NewLine + Environment.NewLine;
            }

            if (numJobsNotEnoughListSizeLOUK > 0)
            {
                message = message + string.Format(this.LanguageManager[LanguageItemsListJobMessages._619_SEND_JOBS_GENERIC_RESULT_NOT_ENOUGH_LIST_SIZE_LOUK], numJobsNotEnoughListSizeLOUK) + Environment.NewLine + Environment.NewLine;
            }

            if (numJobsWrongCOptions > 0)
            {
                message = message + string.Format(this.LanguageManager[LanguageItemsListJobMessages._645_SEND_JOBS_GENERIC_RESULT_JOBS_WRONG_COPTIONS], numJobsWrongCOptions) + Environment.NewLine + Environment.NewLine;
            }

            // A LOTFull job is counted in both numJobsWithErrors and numJobsDidNotFitInCKey, so it
            // is taken off here to avoid reporting it twice. For example, 5 errors with 2 not
            // fitting give a no-fit line of 2 and an error line of 3.
            if ((numJobsWithErrors - numJobsDidNotFitInCKey) > 0)
            {
                message += string.Format(this.LanguageManager[LanguageItemsListJobMessages._615_SEND_JOBS_GENERIC_RESULT_ERRORS], (numJobsWithErrors - numJobsDidNotFitInCKey));
            }

            MessageDialogManager.ShowInformation(message);
        }

        #endregion

        #region Receive Jobs

        /// <summary>
        /// Summarises the received results per cylinder side. Items with neither NotExecuted nor
        /// NotCompleted count as executed; the others are sorted into the two failure kinds. Each
        /// count with a nonzero value adds a line, under a header picked by failed.
        /// </summary>
        private void ShowReceivedJobsMessages(int numTotalJobs, ObservableCollection<ReceiveJobsListCylinderInformationItem> cylinderTasks)
        {
            int executed = 0;
            int notExecuted = 0;
            int notCompleted = 0;
            int failed = 0;

            int numItems = cylinderTasks.Count;

            for (int i = 0; i < numItems; i++)
            {
                ReceiveJobsListCylinderInformationItem item = cylinderTasks[i];

                // Each item is one cylinder side, not one job. A side with three executed jobs and
                // one not executed job counts once, as not executed.
                if ((item.NotExecuted == 0) && (item.NotCompleted == 0))
                {
                    executed++;
                }
                else
                {
                    // NotExecuted takes precedence, so a side with both kinds of failure is
                    // counted only under not executed.
                    if (item.NotExecuted > 0)
                    {
                        notExecuted++;
                    }
                    else if (item.NotCompleted > 0)
                    {
                        notCompleted++;
                    }
                }
            }

            // Whatever is left of the item count after the three buckets are taken away.
            failed = cylinderTasks.Count - (executed + notExecuted + notCompleted);

            string message = "";

            // All sides executed with nothing failed gives the short all-OK dialog and no
            // breakdown.
            if (failed == 0)
            {
                if (cylinderTasks.Count == executed)
                {
                    MessageDialogManager.ShowInformation(this.LanguageManager[LanguageItemsListJobMessages._621_RECEIVED_JOBS_FROM_CKEY_ALLOK]);

                    return;
                }
            }

            // The header is partially OK when nothing failed and some sides have failures, and not
            // OK otherwise.
            if (failed == 0)
            {
                message = this.LanguageManager[LanguageItemsListJobMessages._622_RECEIVED_JOBS_FROM_CKEY_PARTIALLYOK] + Environment.NewLine + Environment.NewLine;
            }
            else
            {
                message = this.LanguageManager[LanguageItemsListJobMessages._623_RECEIVED_JOBS_FROM_CKEY_NOTOK] + Environment.NewLine + Environment.NewLine;
            }

            if (executed > 0)
            {
                message += string.Format(this.LanguageManager[LanguageItemsListJobMessages._624_RECEIVED_JOBS_FROM_CKEY_EXECUTED], executed.ToString());
                message += Environment.NewLine;
            }

            if (notExecuted > 0)
            {
                message += string.Format(this.LanguageManager[LanguageItemsListJobMessages._625_RECEIVED_JOBS_FROM_CKEY_NOTEXECUTED], notExecuted.ToString());
                message += Environment.NewLine;
            }

            if (notCompleted > 0)
            {
                message += string.Format(this.LanguageManager[LanguageItemsListJobMessages._626_RECEIVED_JOBS_FROM_CKEY_NOTCOMPLETED], notCompleted.ToString());
                message += Environment.NewLine;
            }

            if (failed > 0)
            {
                message += string.Format(this.LanguageManager[LanguageItemsListJobMessages._627_RECEIVED_JOBS_FROM_CKEY_FAILED], failed.ToString());
            }

            MessageDialogManager.ShowInformation(message);
        }

        #endregion

        #region Jobs List Order

        /// <summary>
        /// Turns each job into one entry holding its generated CKey tasks, keeping the order of the
        /// jobs. The send loop depends on that order, because it walks the entries by the same
        /// index it counts jobs with.
        /// </summary>
        private List<CKeyTaskJobInformation> GetListWithTaskInformation(ObservableCollection<Job> jobs)
        {
            List<CKeyTaskJobInformation> list = new List<CKeyTaskJobInformation>();

            // Switches the send view to its bar display before the first update, so the per-job
            // values below are shown as a bar.
            this.ProgressViewActions.SetProgressViewBarMode(ViewProgressTaskIDs.SendTasksToCKey, true, false);

            string message = this.LanguageManager[LanguageItemsListJobMessages._630_SEND_JOBS_TO_CKEY_PROGRESS];

            int numJobs = jobs.Count;

            // The bar runs from 1 to numJobs, and each job moves it one step. For 4 jobs it shows
            // 1, 2, 3 and then 4.
            this.ProgressViewActions.SetProgressViewProgressBarData(string.Format(message, 0, numJobs), 1, numJobs, 0);

            for (int i = 0; i < numJobs; i++)
            {
                this.ProgressViewActions.SetProgressViewProgressBarData(string.Format(message, 0, numJobs), 1, numJobs, i + 1);

                Job job = jobs[i];

                // The generator decides which task types a job yields.
                // FinishSendCylinderTasksToCKey needs a switch case for every type it can return.
                List<CKeyTaskInformation> tasks = this.JobTaskGenerator.GenerateJobTasks(job);

                this.AddTasksToDictionary(list, job, tasks);
            }

            return list;
        }

        /// <summary>
        /// Adds exactly one entry per job to the list, even for a job with no tasks, and copies the
        /// tasks one by one into the entry's Tasks collection.
        /// </summary>
        private void AddTasksToDictionary(List<CKeyTaskJobInformation> list, Job job, List<CKeyTaskInformation> tasks)
        {
            CKeyTaskJobInformation newInformation = new CKeyTaskJobInformation();
            newInformation.Job = job;

            int numTasks = tasks.Count;

            for (int i = 0; i < numTasks; i++)
            {
                newInformation.Tasks.Add(tasks[i]);
            }

            list.Add(newInformation);
        }

        /// <summary>
        /// Sums NumTasks over all entries to get the maximum of the send progress bar. Entries of
        /// 2, 4 and 1 tasks give 7.
        /// </summary>
        private int GetTotalTasksNumberInCylinderTaskList(List<CKeyTaskJobInformation> list)
        {
            int numTasks = list.Count;
            int totalTasks = 0;

            for (int i = 0; i < numTasks; i++)
            {
                totalTasks = totalTasks + list[i].NumTasks;
            }

            return totalTasks;
        }

        /// <summary>
        /// Adds a to-do item for the cylinder side unless one with the same cylinder ID and side is
        /// already there. Several jobs sent for one side therefore give one item.
        /// </summary>
        private void AddItemToCylinderList(ObservableCollection<ToDoListCylinderInformationItem> list, Cylinder cylinder, LockchartAccessSide side)
        {
            int numItems = list.Count;

            for (int i = 0; i < numItems; i++)
            {
                ToDoListCylinderInformationItem item = list[i];

                // Matching goes by ID and not by reference, so two Cylinder objects for the same
                // cylinder still count as one.
                if (item.Cylinder.ID == cylinder.ID)
                {
                    if (item.CylinderSide == side)
                    {
                        return;
                    }
                }
            }

            list.Add(new ToDoListCylinderInformationItem(cylinder, side));
        }

        /// <summary>
        /// Records one received job against its cylinder side. The first job of a side creates the
        /// item, and later jobs raise JobQty and the matching failure counter. The item's final
        /// JobResult is left to DefineCylinderListResult.
        /// </summary>
        private void AddItemToCylinderList(ObservableCollection<ReceiveJobsListCylinderInformationItem> list, Cylinder cylinder, LockchartAccessSide side, ReceivedJobResult result)
        {
            int numItems = list.Count;

            int index = -1;

            for (int i = 0; i < numItems; i++)
            {
                ReceiveJobsListCylinderInformationItem item = list[i];

                if (item.Cylinder.ID == cylinder.ID)
                {
                    if (item.CylinderSide == side)
                    {
                        index = i;

                        break;
                    }
                }
            }

            // NotCompleted is the default, so Error and any other value without a case below count
            // as not completed.
            JobResult jobResult = JobResult.NotCompleted;

            switch (result)
            {
                case ReceivedJobResult.Executed:
                    jobResult = JobResult.Completed;
                    break;

                case ReceivedJobResult.NotCompleted:
                    jobResult = JobResult.NotCompleted;
                    break;

                case ReceivedJobResult.NotExecuted:
                    jobResult = JobResult.NotExecuted;
                    break;
            }

            // A new item starts with JobQty 1 and a failure count of 1 only when this job failed.
            if (index == -1)
            {
                int notCompleted = 0;
                int notExecuted = 0;

                if (jobResult == JobResult.NotCompleted)
                {
                    notCompleted = 1;
                }

                if (jobResult == JobResult.NotExecuted)
                {
                    notExecuted = 1;
                }

                ReceiveJobsListCylinderInformationItem newItem = new ReceiveJobsListCylinderInformationItem(cylinder, side, jobResult, 1, notExecuted, notCompleted);

                list.Add(newItem);
            }
            else
            {
                // Only the counters change here. The result given to the constructor when the item
                // was created stays until DefineCylinderListResult recomputes it.
                ReceiveJobsListCylinderInformationItem existingtItem = list[index];

                existingtItem.JobQty++;

                if (jobResult == JobResult.NotCompleted)
                {
                    existingtItem.NotCompleted++;
                }

                if (jobResult == JobResult.NotExecuted)
                {
                    existingtItem.NotExecuted++;
                }
            }
        }

        /// <summary>
        /// Sets each item's final result from its counters. NotCompleted wins over NotExecuted, and
        /// a side without failures is Completed. For example, JobQty 3 with NotExecuted 1 and
        /// NotCompleted 1 gives NotCompleted, and JobQty 2 with NotExecuted 1 gives NotExecuted.
        /// </summary>
        private void DefineCylinderListResult(ObservableCollection<ReceiveJobsListCylinderInformationItem> list)
        {
            int numListItems = list.Count;

            for (int i = 0; i < numListItems; i++)
            {
                ReceiveJobsListCylinderInformationItem item = list[i];

                // An item with JobQty 0 is treated as Completed before any counter is looked at.
                if (item.JobQty == 0)
                {
                    item.JobResult = JobResult.Completed;
                }
                else if (item.NotCompleted > 0)
                {
                    item.JobResult = JobResult.NotCompleted;
                }
                else if ((item.NotExecuted == 0) && (item.NotCompleted == 0))
                {
                    item.JobResult = JobResult.Completed;
                }
                else if ((item.NotExecuted > 0) && (item.NotCompleted == 0))
                {
                    item.JobResult = JobResult.NotExecuted;
                }
            }
        }

        /// <summary>
        /// Each summarised row stands for a group of jobs, so this replaces every row with the
        /// planned jobs stored for its cylinder and side. A row with TaskQty 3 brings back three
        /// real jobs.
        /// </summary>
        private ObservableCollection<Job> RemoveDuplicatedCylinderJobs(ObservableCollection<Job> summarizedJobs)
        {
            int numTotalJobs = summarizedJobs.Count;

            ICylinderJobsService cylinderJobsService = ServiceLocator.Current.GetService<ICylinderJobsService>();

            ObservableCollection<Job> jobs = new ObservableCollection<Job>();

            for (int i = 0; i < numTotalJobs; i++)
            {
                Job job = summarizedJobs[i];

                // Asked per row with the row's own side. Rows whose jobs are no longer planned
                // bring back nothing.
                ObservableCollection<Job> auxJobs = cylinderJobsService.GetPlannedJobsByCylinder(job.Cylinder, job.CylinderSide);

                int numJobs = auxJobs.Count;

                for (int j = 0; j < numJobs; j++)
                {
                    jobs.Add(auxJobs[j]);
                }
            }

            return jobs;
        }

        /// <summary>
        /// Sorts the jobs by type, highest first, then moves every Authorizations job to the end.
        /// The given collection is cleared and refilled, so the caller's instance is changed and
        /// returned.
        /// </summary>
        private ObservableCollection<Job> SortJobsListByTypeAndCylinder(ObservableCollection<Job> jobs)
        {
            ObservableCollection<Job> auxJobs = jobs;

            // ToList builds the sorted copy before the Clear below. A lazy query over the same
            // collection would be empty once it is cleared.
            List<Job> sortedList = auxJobs.OrderByDescending(j => j.Type).ToList();

            int listCount = sortedList.Count;

            jobs.Clear();

            for (int i = 0; i < listCount; i++)
            {
                jobs.Add(sortedList[i]);
            }

            // Walking backwards and moving each match to the end reverses the Authorizations jobs.
            // For [X, A1, A2, Y] the steps give [X, A1, Y, A2] and then [X, Y, A2, A1].
            for (int i = jobs.Count - 1; i >= 0; i--)
            {
                Job job = jobs[i];

                if (job.Type == JobType.Authorizations)
                {
                    jobs.Move(i, jobs.Count - 1);
                }
            }

            return jobs;
        }

        #endregion

        #region Send Cylinder Tasks To CKey

        /// <summary>
        /// Runs inside the send view. It expands and orders the jobs, turns away cylinders whose
        /// lists would overflow, and writes each remaining job's tasks to the CKey. Fully written
        /// jobs become Pending; partly written ones lose their task rows. The counts and the to-do
        /// list are stored as SendJobsToCKeyResultParameter for SendCylinderTasksToCKey.
        /// </summary>
        private void FinishSendCylinderTasksToCKey(ObservableCollection<Job> summarizedJobs)
        {
            ICylinderJobsService cylinderJobsService = ServiceLocator.Current.GetService<ICylinderJobsService>();
            ICylindersService cylindersService = ServiceLocator.Current.GetService<ICylindersService>();
            IKeyGroupsService keyGroupsService = ServiceLocator.Current.GetService<IKeyGroupsService>();
            ICKeyTasksService cKeyTasksService = ServiceLocator.Current.GetService<ICKeyTasksService>();

            // Cylinders already set to CylinderPending in this run, keyed by job IDElement.
            // Several jobs for one cylinder update it only once.
            Dictionary<int, Cylinder> cache = new Dictionary<int, Cylinder>();

            // Collects every cylinder side that was sent or turned away for list size. The size
            // check also reads it, to test each cylinder only once.
            ObservableCollection<ToDoListCylinderInformationItem> toDoList = new ObservableCollection<ToDoListCylinderInformationItem>();

            int jobsSentToCKey = 0;
            int jobsWithErrors = 0;
            int jobsDidNotFitInCKey = 0;
            int jobsNotEnoughListSizeLOAK = 0;
            int jobsNotEnoughListSizeLOUK = 0;
            int jobsWrongCOptions = 0;

            try
            {
                // The rows become real planned jobs here. numJobs is taken from this list and then
                // lowered as jobs are dropped for list size.
                ObservableCollection<Job> jobs = this.RemoveDuplicatedCylinderJobs(summarizedJobs);

                int numJobs = jobs.Count;

                jobs = this.SortJobsListByTypeAndCylinder(jobs);

                // Gets the Tasks for the filtered jobs.

                List<CKeyTaskJobInformation> sendCylinderTasksList = this.GetListWithTaskInformation(jobs);

                // Checks the maximum LOAK and LOUK occupancy of each cylinder.
                // Jobs with LOAK or LOUK lists occupations will be ignored.

                List<CKeyTaskJobInformation> sendCylinderTasksListWithoutListSizeJobs = new List<CKeyTaskJobInformation>(sendCylinderTasksList);

                // Loops over the original list while removals go to the copy, so index i stays
                // valid through the whole check.
                for (int i = 0; i < sendCylinderTasksList.Count; i++)
                {
                    CKeyTaskJobInformation item = sendCylinderTasksList[i];

                    // Audit trail jobs add no list entries. They skip the size check and are never
                    // removed with their cylinder's other jobs.
                    if (item.Job.Type != JobType.AuditTrail)
                    {
                        if (item.Job.Cylinder != null)
                        {
                            // Once a cylinder is in the to-do list, its later jobs are not checked
                            // again. Since cylinders enter it only when turned away in this loop,
                            // the query finds at most one match.
                            if (toDoList.SingleOrDefault(c => c.Cylinder.ID == sendCylinderTasksList[i].Job.Cylinder.ID) == null)
                            {
                                int maxLOAK = 0;
                                int maxLOUK = 0;

                                // Gets the quantity of 'add LOAK' and 'add LOUK' tasks of the cylinder for this user.

                                int numLOAKAddTasks = sendCylinderTasksList[i].Tasks.FindAll(x => x.TaskType == CKeyTaskType.AddKeyToLOAK).Count;
                                // Only add tasks use list space, so delete tasks in the same job
                                // are not counted against the limits.
                                int numLOUKAddTasks = sendCylinderTasksList[i].Tasks.FindAll(x => x.TaskType == CKeyTaskType.AddKeyToLOUK).Count;

                                // The limits come from the side's list sizes, with two LOAK
                                // entries held back from the maximum. A job with side None keeps
                                // both limits at 0 and is passed by the zero-limit test below.
                                if ((sendCylinderTasksList[i].Job.CylinderSide == LockchartAccessSide.A) || (sendCylinderTasksList[i].Job.CylinderSide == LockchartAccessSide.Both))
                                {
                                    maxLOAK = sendCylinderTasksList[i].Job.Cylinder.ListSizesA.LOAKMaxSize - 2;
                                    maxLOUK = sendCylinderTasksList[i].Job.Cylinder.ListSizesA.LOUKMaxSize;
                                }

                                if (sendCylinderTasksList[i].Job.CylinderSide == LockchartAccessSide.B)
                                {
                                    maxLOAK = sendCylinderTasksList[i].Job.Cylinder.ListSizesB.LOAKMaxSize - 2;
                                    maxLOUK = sendCylinderTasksList[i].Job.Cylinder.ListSizesB.LOUKMaxSize;
                                }

                                // A zero limit means the list sizes are unknown, so this job is
                                // sent without a size test and the check goes on with the next one.
                                if ((maxLOAK == 0) || (maxLOUK == 0))
                                {
                                    continue;
                                }

                                // Except for reprogramming, the current occupancy is also taken
                                // off. Example for side A: LOAK max 20 with 15 used gives 3, and
                                // LOUK max 10 with 4 used gives 6. A reprogramming job would get
                                // 18 and 10.
                                if (sendCylinderTasksList[i].Job.Reason != JobReason.Reprogramming)
                                {
                                    if ((sendCylinderTasksList[i].Job.CylinderSide == LockchartAccessSide.A) || (sendCylinderTasksList[i].Job.CylinderSide == LockchartAccessSide.Both))
                                    {
                                        maxLOAK = sendCylinderTasksList[i].Job.Cylinder.ListSizesA.LOAKMaxSize - 2 - sendCylinderTasksList[i].Job.Cylinder.ListSizesA.LOAKCurrentSize;
                                        maxLOUK = sendCylinderTasksList[i].Job.Cylinder.ListSizesA.LOUKMaxSize - sendCylinderTasksList[i].Job.Cylinder.ListSizesA.LOUKCurrentSize;
                                    }

                                    if (sendCylinderTasksList[i].Job.CylinderSide == LockchartAccessSide.B)
                                    {
                                        maxLOAK = sendCylinderTasksList[i].Job.Cylinder.ListSizesB.LOAKMaxSize - 2 - sendCylinderTasksList[i].Job.Cylinder.ListSizesB.LOAKCurrentSize;
                                        maxLOUK = sendCylinderTasksList[i].Job.Cylinder.ListSizesB.LOUKMaxSize - sendCylinderTasksList[i].Job.Cylinder.ListSizesB.LOUKCurrentSize;
                                    }
                                }

                                // Only -1 is raised to 0. With -1 a job adding no entries still
                                // passes, because 0 > 0 is false. A lower value such as -2 turns
                                // the job away even when it adds nothing.
                                if (maxLOAK == -1)
                                {
                                    maxLOAK = 0;
                                }

                                if (maxLOUK == -1)
                                {
                                    maxLOUK = 0;
                                }

                                // Either list alone is enough to turn the job away. When both
                                // overflow, only the LOAK count rises, so each turned-away
                                // cylinder is counted once.
                                if ((numLOAKAddTasks > maxLOAK) || (numLOUKAddTasks > maxLOUK))
                                {
                                    if (numLOAKAddTasks > maxLOAK)
                                    {
                                        this.LogManager.LogTechnical(sendCylinderTasksList[i].Job.Reason.ToString() + " task for cylinder .. " + sendCylinderTasksList[i].Job.Cylinder.Name + " does not fit inside cylinder LOAK.");

                                        jobsNotEnoughListSizeLOAK++;
                                    }
                                    else
                                    {
                                        this.LogManager.LogTechnical(sendCylinderTasksList[i].Job.Reason.ToString() + " task for cylinder .. " + sendCylinderTasksList[i].Job.Cylinder.Name + " does not fit inside cylinder LOUK.");

                                        jobsNotEnoughListSizeLOUK++;
                                    }

                                    // Removes jobs for one cylinder with the same user and side.

                                    foreach (CKeyTaskJobInformation informationForRemove in sendCylinderTasksListWithoutListSizeJobs.FindAll(c => c.Job.Cylinder.ID == sendCylinderTasksList[i].Job.Cylinder.ID))
                                    {
                                        // The match is by cylinder ID alone, so the cylinder's
                                        // non-audit jobs leave the copy on both sides, not just on
                                        // the side that overflowed.
                                        if (informationForRemove.Job.Type != JobType.AuditTrail)
                                        {
                                            bool successfulRemove = sendCylinderTasksListWithoutListSizeJobs.Remove(informationForRemove);

                                            // Kept equal to the copy's length, which bounds the
                                            // send loop. For example, 6 jobs with 2 removed give a
                                            // loop over 4 entries.
                                            numJobs--;
                                        }
                                    }

                                    // The turned-away cylinder goes into the to-do report with
                                    // this job's side. The entry also keeps the cylinder out of
                                    // further size checks.
                                    toDoList.Add(new ToDoListCylinderInformationItem(sendCylinderTasksList[i].Job.Cylinder, sendCylinderTasksList[i].Job.CylinderSide));
                                }
                            }
                        }
                    }
                }

                // From here on only the surviving entries are sent, in the same order as before.
                sendCylinderTasksList = sendCylinderTasksListWithoutListSizeJobs;

                // Gets the number of tasks to be sent to the CKey.

                int numTasks = this.GetTotalTasksNumberInCylinderTaskList(sendCylinderTasksList);

                // Counts tasks across all jobs, so the bar stays accurate when a job stops
                // partway.
                int taskIndex = 0;

                string progressMessage = this.LanguageManager[LanguageItemsListJobMessages._631_SEND_JOBS_TO_CKEY_PROGRESS];

                // Sends each task of each cylinder job to the CKey.

                this.ProgressViewActions.SetProgressViewTextAndProgressBarData(ViewProgressTaskIDs.SendTasksToCKey, string.Format(progressMessage, 0, numTasks), 0, numTasks, taskIndex);

                // numJobs matches the length of the filtered list, so each surviving entry is
                // visited exactly once.
                for (int i = 0; i < numJobs; i++)
                {
                    // The try wraps a single job. An exception counts that job as an error and the
                    // loop moves on to the next one.
                    try
                    {
                        CKeyTaskJobInformation information = sendCylinderTasksList[i];

                        int jobTasks = information.NumTasks;

                        bool sendError = false;

                        for (int j = 0; j < jobTasks; j++)
                        {
                            // Raised before each write, so the bar shows 1 to numTasks as the
                            // writes go out.
                            taskIndex++;

                            this.ProgressViewActions.SetProgressViewTextAndProgressBarData(ViewProgressTaskIDs.SendTasksToCKey, string.Format(progressMessage, taskIndex, numTasks), 0, numTasks, taskIndex);

                            CKeyTaskInformation task = information.Tasks[j];

                            CLIQAPIWriteTaskToCKeyResultInformation result = null;

                            // Every task type the generator can produce needs a case here. With
                            // none, result stays null, reading it below throws, and the job ends
                            // in the catch as an error.
                            switch (task.TaskType)
                            {
                                case CKeyTaskType.AddKeyToLOAK:
                                    CKeyTaskAddKeyToLOAK addKeyToLOAK = (CKeyTaskAddKeyToLOAK)task.Data;

                                    // The key group's GroupSIDWrong flag picks the short SID form
                                    // of the write. The group is looked up by the system and the
                                    // key's CLIQ group.
                                    if (!keyGroupsService.GetKeyGroupByCLIQGroup(information.Job.IDSystem, addKeyToLOAK.ElectronicKeyGroup).GroupSIDWrong)
                                    {
                                        result = this.CLIQAPI.CKeyTasks.WriteCKeyTaskAddKeyToLOAK(CLIQAPIPDPort.SystemKey, 
                                                                                                    information.Job.IDSystem, 
                                                                                                    addKeyToLOAK.CylinderFCode, 
                                                                                                    addKeyToLOAK.CylinderGroup, 
                                                                                                    addKeyToLOAK.CylinderUID, 
                                                                                                    addKeyToLOAK.ElectronicKeyFCode, 
                                                                                                    addKeyToLOAK.ElectronicKeyGroup, 
                                                                                                    addKeyToLOAK.ElectronicKeyUID);
                                    }
                                    else
                                    {
                                        result = this.CLIQAPI.CKeyTasks.WriteCKeyTaskAddKeyToLOAK_ShortSID(CLIQAPIPDPort.SystemKey,
                                                                                                    information.Job.IDSystem,
                                                                                                    addKeyToLOAK.CylinderFCode,
                                                                                                    addKeyToLOAK.CylinderGroup,
                                                                                                    addKeyToLOAK.CylinderUID,
                                                                                                    addKeyToLOAK.ElectronicKeyFCode,
                                                                                                    addKeyToLOAK.ElectronicKeyGroup,
                                                                                                    addKeyToLOAK.ElectronicKeyUID);
                                    }

                                    break;

                                case CKeyTaskType.DeleteKeyFromLOAK:
                                    CKeyTaskDeleteKeyFromLOAK deleteKeyFromLOAK = (CKeyTaskDeleteKeyFromLOAK)task.Data;

                                    result = this.CLIQAPI.CKeyTasks.WriteCKeyTaskDeleteKeyFromLOAK(CLIQAPIPDPort.SystemKey, 
                                                                                                   information.Job.IDSystem, 
                                                                                                   deleteKeyFromLOAK.CylinderFCode, 
                                                                                                   deleteKeyFromLOAK.CylinderGroup, 
                                                                                                   deleteKeyFromLOAK.CylinderUID, 
                                                                                                   deleteKeyFromLOAK.ElectronicKeyFCode, 
                                                                                                   deleteKeyFromLOAK.ElectronicKeyGroup, 
                                                                                                   deleteKeyFromLOAK.ElectronicKeyUID);
                                    
                                    break;

                                case CKeyTaskType.AddKeyToLOUK:
                                    CKeyTaskAddKeyToLOUK addKeyToLOUK = (CKeyTaskAddKeyToLOUK)task.Data;

                                    result = this.CLIQAPI.CKeyTasks.WriteCKeyTaskAddKeyToLOUK(CLIQAPIPDPort.SystemKey, 
                                                                                              information.Job.IDSystem, 
                                                                                              addKeyToLOUK.CylinderFCode, 
                                                                                              addKeyToLOUK.CylinderGroup, 
                                                                                              addKeyToLOUK.CylinderUID, 
                                                                                              addKeyToLOUK.ElectronicKeyFCode, 
                                                                                              addKeyToLOUK.ElectronicKeyGroup, 
                                                                                              addKeyToLOUK.ElectronicKeyUID);
                                    
                                    break;

                                case CKeyTaskType.DeleteKeyFromLOUK:
                                    CKeyTaskDeleteKeyFromLOUK deleteKeyFromLOUK = (CKeyTaskDeleteKeyFromLOUK)task.Data;

                                    result = this.CLIQAPI.CKeyTasks.WriteCKeyTaskDeleteKeyFromLOUK(CLIQAPIPDPort.SystemKey, 
                                                                                                   information.Job.IDSystem, 
                                                                                                   deleteKeyFromLOUK.CylinderFCode, 
                                                                                                   deleteKeyFromLOUK.CylinderGroup, 
                                                                                                   deleteKeyFromLOUK.CylinderUID, 
                                                                                                   deleteKeyFromLOUK.ElectronicKeyFCode, 
                                                                                                   deleteKeyFromLOUK.ElectronicKeyGroup, 
                                                                                                   deleteKeyFromLOUK.ElectronicKeyUID);
                                    
                                    break;

                                case CKeyTaskType.AddKeyGroupToLOAK:
                                    CKeyTaskAddKeyGroupToLOAK addKeyGroupToLOAK = (CKeyTaskAddKeyGroupToLOAK)task.Data;

                                    bool groupSIDVersionWrong = false;

                                    // For a Level3CKey group the flag comes from the registered
                                    // CKeys instead of from the key group table.
                                    if (addKeyGroupToLOAK.KeyGroupFCode == CLIQAPIFCode.Level3CKey)
                                    {
                                        groupSIDVersionWrong = this.CheckMasterGroupSIDVersionWrong(information.Job.IDSystem, addKeyGroupToLOAK.KeyGroupGroup);
                                    }
                                    else
                                    {
                                        groupSIDVersionWrong = keyGroupsService.GetKeyGroupByCLIQGroup(information.Job.IDSystem, addKeyGroupToLOAK.KeyGroupGroup).GroupSIDWrong;
                                    }

                                    if (!groupSIDVersionWrong)
                                    {
                                        result = this.CLIQAPI.CKeyTasks.WriteCKeyTaskAddKeyGroupToLOAK(CLIQAPIPDPort.SystemKey, 
                                                                                                       information.Job.IDSystem, 
                                                                                                       addKeyGroupToLOAK.CylinderFCode, 
                                                                                                       addKeyGroupToLOAK.CylinderGroup, 
                                                                                                       addKeyGroupToLOAK.CylinderUID, 
                                                                                                       addKeyGroupToLOAK.KeyGroupFCode, 
                                                                                                       addKeyGroupToLOAK.KeyGroupGroup);
                                    }
                                    else
                                    {
                                        result = this.CLIQAPI.CKeyTasks.WriteCKeyTaskAddKeyGroupToLOAK_ShortSID(CLIQAPIPDPort.SystemKey, 
                                                                                                                information.Job.IDSystem, 
                                                                                                                addKeyGroupToLOAK.CylinderFCode, 
                                                                                                                addKeyGroupToLOAK.CylinderGroup, 
                                                                                                                addKeyGroupToLOAK.CylinderUID, 
                                                                                                                addKeyGroupToLOAK.KeyGroupFCode, 
                                                                                                                addKeyGroupToLOAK.KeyGroupGroup);
                                    }
                                    
                                    break;

                                case CKeyTaskType.DeleteKeyGroupFromLOAK:
                                    CKeyTaskDeleteKeyGroupFromLOAK deleteKeyGroupFromLOAK = (CKeyTaskDeleteKeyGroupFromLOAK)task.Data;

                                    result = this.CLIQAPI.CKeyTasks.WriteCKeyTaskDeleteKeyGroupFromLOAK(CLIQAPIPDPort.SystemKey, 
                                                                                                        information.Job.IDSystem, 
                                                                                                        deleteKeyGroupFromLOAK.CylinderFCode, 
                                                                                                        deleteKeyGroupFromLOAK.CylinderGroup, 
                                                                                                        deleteKeyGroupFromLOAK.CylinderUID, 
                                                                                                        deleteKeyGroupFromLOAK.KeyGroupFCode, 
                                                                                                        deleteKeyGroupFromLOAK.KeyGroupGroup);

                                    break;

                                case CKeyTaskType.WriteListSizes:
                                    CKeyTaskWriteCylinderListSizes writeCylinderListSizesTask = (CKeyTaskWriteCylinderListSizes)task.Data;

                                    // List size, list read, audit trail and COption writes take no
                                    // system ID. They address the cylinder by FCode, group and UID
                                    // only.
                                    result = this.CLIQAPI.CKeyTasks.WriteCKeyTaskWriteCylinderListSizes(CLIQAPIPDPort.SystemKey, 
                                                                                                        writeCylinderListSizesTask.CylinderFCode, 
                                                                                                        writeCylinderListSizesTask.CylinderGroup, 
                                                                                                        writeCylinderListSizesTask.CylinderUID, 
                                                                                                        writeCylinderListSizesTask.CylinderListSizes, 
                                                                                                        writeCylinderListSizesTask.CylinderAsicVersion);
                                    break;

                                case CKeyTaskType.ReadListSizes:
                                    CKeyTaskReadCylinderListSizes readCylinderListSizesTask = (CKeyTaskReadCylinderListSizes)task.Data;

                                    result = this.CLIQAPI.CKeyTasks.WriteCKeyTaskReadCylinderListSizes(CLIQAPIPDPort.SystemKey, 
                                                                                                       readCylinderListSizesTask.CylinderFCode, 
                                                                                                       readCylinderListSizesTask.CylinderGroup, 
                                                                                                       readCylinderListSizesTask.CylinderUID);
                                   
                                    break;

                                case CKeyTaskType.ReadAuditTrail:
                                    CKeyTaskReadCylinderAuditTrail readCylinderAuditTrailTask = (CKeyTaskReadCylinderAuditTrail)task.Data;

                                    result = this.CLIQAPI.CKeyTasks.WriteCKeyTaskReadCylinderAuditTrail(CLIQAPIPDPort.SystemKey, 
                                                                                                         readCylinderAuditTrailTask.CylinderFCode, 
                                                                                                         readCylinderAuditTrailTask.CylinderGroup, 
                                                                                                         readCylinderAuditTrailTask.CylinderUID, 
                                                                                                         readCylinderAuditTrailTask.NumberAudits);
                                    
                                    break;

                                case CKeyTaskType.SwitchAuditTrail:
                                    CKeyTaskSwitchAuditTrail switchAuditTrailTask = (CKeyTaskSwitchAuditTrail)task.Data;

                                    // Switching the audit trail writes the cylinder's COptions,
                                    // the same call that WriteCOptions uses below.
                                    result = this.CLIQAPI.CKeyTasks.WriteCKeyTaskWriteCOptions(CLIQAPIPDPort.SystemKey, 
                                                                                               switchAuditTrailTask.CylinderFCode, 
                                                                                               switchAuditTrailTask.CylinderGroup, 
                                                                                               switchAuditTrailTask.CylinderUID, 
                                                                                               switchAuditTrailTask.CylinderCOptions);

                                    break;

                                case CKeyTaskType.ReadCOptions:
                                    CKeyTaskReadCOptions readCOptions = (CKeyTaskReadCOptions)task.Data;

                                    result = this.CLIQAPI.CKeyTasks.WriteCKeyTaskReadCOptions(CLIQAPIPDPort.SystemKey, 
                                                                                              readCOptions.CylinderFCode, 
                                                                                              readCOptions.CylinderGroup, 
                                                                                              readCOptions.CylinderUID);
                                    
                                    break;

                                case CKeyTaskType.WriteCOptions:
                                    CKeyTaskSyncCOptions writeCOptions = (CKeyTaskSyncCOptions)task.Data;

                                    result = this.CLIQAPI.CKeyTasks.WriteCKeyTaskWriteCOptions(CLIQAPIPDPort.SystemKey,
                                                                                               writeCOptions.CylinderFCode,
                                                                                               writeCOptions.CylinderGroup,
                                                                                               writeCOptions.CylinderUID,
                                                                                               writeCOptions.CylinderCOptions);

                                    break;
                            }

                            // Each task written OK gets a CKeyTask row holding its mark.
                            // ReceiveCylinderTasksFromCKey later reads those marks back to learn
                            // what the key executed.
                            if (result.Result == CLIQAPISendCKeyTaskResult.OK)
                            {
                                cKeyTasksService.CreateCKeyTask(new CKeyTask(information.Job.IDSystem, information.Job.ID, result.TaskMark));
                            }
                            else
                            {
                                // Only LOTFull counts as not fitting. Every failure, including
                                // that one, marks the job as an error.
                                if (result.Result == CLIQAPISendCKeyTaskResult.LOTFull)
                                {
                                    jobsDidNotFitInCKey++;
                                }

                                sendError = true;

                                // Skips the bar over the job's unwritten tasks. For 5 tasks
                                // failing at j = 1, taskIndex rises by 3, as if all 5 had been
                                // handled.
                                taskIndex = taskIndex + (jobTasks - j - 1);

                                break;
                            }
                        }

                        if (!sendError)
                        {
                            // All tasks of the cylinder job were sent. Modify job status to 'Pending'.

                            information.Job.Status = JobStatus.Pending;
                            // The job is tied to the authenticated CKey.
                            // GetPendingCylinderJobsByCKey finds it by this ID on receive.
                            information.Job.IDCKey = ProgramContext.Current.Authentication.AuthenticatedCKey.ID;

                            cylinderJobsService.UpdateCylinderJob(information.Job);

                            Cylinder cachedCylinder;

                            // IDElement is the cylinder ID for cylinder jobs, so the cylinder is
                            // stored as pending once per run.
                            if (!cache.TryGetValue(information.Job.IDElement, out cachedCylinder))
                            {
                                cache.Add(information.Job.IDElement, information.Job.Cylinder);

                                information.Job.Cylinder.JobElementStatus = JobElementStatus.CylinderPending;

                                cylindersService.UpdateCylinder(information.Job.Cylinder);
                            }

                            // A sent side is listed at most once, even when several of its jobs
                            // were sent.
                            this.AddItemToCylinderList(toDoList, information.Job.Cylinder, information.Job.CylinderSide);

                            jobsSentToCKey++;
                        }
                        else
                        {
                            // Deletes the tasks created for the job.

                            cKeyTasksService.DeleteCKeyTasksByJob(information.Job);

                            jobsWithErrors++;
                        }
                    }
                    catch (Exception ex)
                    {
                        this.LogManager.LogException(ex);

                        jobsWithErrors++;
                    }
                }

                // Stored only when the whole loop finished. The parameter's presence is what
                // SendCylinderTasksToCKey takes as a completed run.
                this.ParameterManager.AddParameter(new SendJobsToCKeyResultParameter(jobsSentToCKey, jobsWithErrors, jobsDidNotFitInCKey, toDoList, jobsNotEnoughListSizeLOAK, jobsNotEnoughListSizeLOUK, jobsWrongCOptions));

                this.ProgressViewActions.CloseViewProgress(ViewProgressTaskIDs.SendTasksToCKey);
            }
            catch (Exception ex)
            {
                // The view is closed before the exception is passed on through the progress
                // actions. No result parameter is stored on this path.
                this.ProgressViewActions.CloseViewProgress(ViewProgressTaskIDs.SendTasksToCKey);

                this.ProgressViewActions.ThrowProgressException(ViewProgressTaskIDs.SendTasksToCKey, ex);
            }
        }

        #endregion

        #region Receive Cylinder Tasks From CKey

        /// <summary>
        /// Runs inside the receive view. It loads the authenticated CKey's pending cylinder jobs
        /// and reads each job's task marks from the key. Jobs whose tasks all ran are deleted and
        /// processed; the others go back to Planned. Results are gathered per cylinder side and
        /// stored as ReceiveJobsFromCKeyResultParameter.
        /// </summary>
        private void FinishReceiveCylinderTasksFromCKey()
        {
            ICylinderJobsService cylinderJobsService = ServiceLocator.Current.GetService<ICylinderJobsService>();
            ICKeyTasksService cKeyTasksService = ServiceLocator.Current.GetService<ICKeyTasksService>();
            ICylindersService cylindersService = ServiceLocator.Current.GetService<ICylindersService>();

            try
            {
                // Gathers all rows of all cylinder jobs.

                ObservableCollection<Job> allCylinderJobs = cylinderJobsService.GetPendingCylinderJobsByCKey(ProgramContext.Current.Authentication.AuthenticatedCKey);

                ObservableCollection<ReceiveJobsListCylinderInformationItem> cylinderTasks = new ObservableCollection<ReceiveJobsListCylinderInformationItem>();

                int jobsCount = allCylinderJobs.Count;

                int totalTasks = 0;
                int currentTasksProcessed = 0;

                // Task lists kept at the same index as their jobs, so the loop below finds a job's
                // tasks by i. A null entry means no tasks.
                List<List<CKeyTask>> tasksPerJobs = new List<List<CKeyTask>>();

                for (int i = 0; i < jobsCount; i++)
                {
                    Job auxJob = allCylinderJobs[i];

                    List<CKeyTask> jobTasks = cKeyTasksService.GetCKeyTasksByJob(auxJob);

                    tasksPerJobs.Add(jobTasks);

                    // A null task list adds nothing to the total. The job then has no tasks to
                    // read and passes as fully executed.
                    if (jobTasks != null)
                    {
                        totalTasks = totalTasks + jobTasks.Count;
                    }
                }

                string message = this.LanguageManager[LanguageItemsListJobMessages._632_RECEIVE_JOBS_FROM_CKEY_PROGRESS];

                // Switches the receive view to its bar display before the bar's range is set.
                this.ProgressViewActions.SetProgressViewBarMode(ViewProgressTaskIDs.ReceiveTasksFromCKey, true, false);

                this.ProgressViewActions.SetProgressViewTextAndProgressBarData(ViewProgressTaskIDs.ReceiveTasksFromCKey, string.Format(message, 0, totalTasks), 0, totalTasks, 0);

                // Save how many cylinder jobs of each cylinder has to be processed.

                Dictionary<int, int> cylinderJobsCount = new Dictionary<int, int>();

                // Records, once per cylinder ID, how many of the loaded jobs belong to that
                // cylinder. The count is passed to JobProcessor.ProcessJob.
                for (int j = 0; j < jobsCount; j++)
                {
                    // The count compares the Cylinder values with ==. The first job seen for an ID
                    // supplies the stored value.
                    int allJobsFromCylinder = allCylinderJobs.Count(i => i.Cylinder == allCylinderJobs[j].Cylinder);

                    if (!cylinderJobsCount.ContainsKey(allCylinderJobs[j].Cylinder.ID))
                    {
                        cylinderJobsCount.Add(allCylinderJobs[j].Cylinder.ID, allJobsFromCylinder);
                    }
                }

                for (int i = 0; i < jobsCount; i++)
                {
                    Job job = allCylinderJobs[i];

                    // Both flags start as if all went well. A job with no tasks is therefore
                    // deleted and processed.
                    bool allTasksExecuted = true;
                    bool anyTasksExecuted = false;

                    int numTasks = 0;

                    if (tasksPerJobs[i] != null)
                    {
                        numTasks = tasksPerJobs[i].Count;
                    }

                    try
                    {
                        for (int j = 0; j < numTasks; j++)
                        {
                            currentTasksProcessed++;

                            this.ProgressViewActions.SetProgressViewTextAndProgressBarData(ViewProgressTaskIDs.ReceiveTasksFromCKey, string.Format(message, currentTasksProcessed, totalTasks), 0, totalTasks, currentTasksProcessed);

                            CKeyTask task = tasksPerJobs[i][j];
                            this.LogManager.LogTechnical("Reading task with reason: " + job.Reason);

                            // The stored mark is cast to short for the read call.
                            CLIQAPIReadTaskFromCKeyResultInformation result = CLIQAPI.CKeyTasks.ReadCKeyTask(CLIQAPIPDPort.SystemKey, (short)task.TaskMark);

                            // When the key reports a task as read but not executed,
                            // anyTasksExecuted is set and the loop stops. The job is later filed
                            // as NotCompleted. A read failure leaves the flag false, and the job
                            // is filed as NotExecuted.
                            if (result.Result == CLIQAPIReadTaskFromCKeyResult.OK)
                            {
                                if (!result.Executed)
                                {
                                    allTasksExecuted = false;

                                    anyTasksExecuted = true;

                                    break;
                                }
                            }

                            // Only a task read OK and executed lets the loop go on to the next
                            // one.
                            if ((result.Result == CLIQAPIReadTaskFromCKeyResult.OK) && result.Executed)
                            {
                                continue;
                            }

                            allTasksExecuted = false;

                            // Skips the bar over the job's unread tasks, as the send loop does.
                            // For 4 tasks failing at j = 0, the counter rises by 3.
                            currentTasksProcessed = currentTasksProcessed + numTasks - j - 1;

                            // Out of memory only adds a dialog. The job is still set back to
                            // Planned below with its other failures.
                            if (result.Result == CLIQAPIReadTaskFromCKeyResult.OutOfMemory)
                            {
                                MessageDialogManager.ShowInformation(this.LanguageManager[LanguageItemsListJobMessages._633_RECEIVE_JOBS_OUT_OF_MEMORY_NOT_READ_LEFT_TASKS]);
                            }

                            break;
                        }

                        if (allTasksExecuted)
                        {
                            // A cylinder job that contains all tasks executed will be deleted.

                            int numJobsByCylinder = 0;

                            // Every loaded job's cylinder ID was stored above, so the count is
                            // found here.
                            bool successful = cylinderJobsCount.TryGetValue(allCylinderJobs[i].Cylinder.ID, out numJobsByCylinder);
                            
                            cylinderJobsService.DeleteJob(allCylinderJobs[i]);

                            // Cleared right after the delete and before the two queries below.
                            // Those queries decide the cylinder's new status.
                            cylinderJobsService.DataLoaded = false;

                            // When other pending jobs remain, the cylinder keeps its pending
                            // status. Otherwise it becomes planned or has no job status, depending
                            // on whether planned jobs are left.
                            if (!cylinderJobsService.AreTherePendingJobsForCylinder(allCylinderJobs[i].IDSystem, allCylinderJobs[i].Cylinder.ID, null))
                            {
                                if (cylinderJobsService.AreTherePlannedJobsForCylinder(allCylinderJobs[i].IDSystem, allCylinderJobs[i].Cylinder.ID, null))
                                {
                                    allCylinderJobs[i].Cylinder.JobElementStatus = JobElementStatus.CylinderPlanned;
                                }
                                else
                                {
                                    allCylinderJobs[i].Cylinder.JobElementStatus = JobElementStatus.None;
                                }

                                cylindersService.UpdateCylinder(allCylinderJobs[i].Cylinder);
                            }

                            try
                            {
                                // True files the side as Executed, false as NotCompleted. The
                                // job's task rows are removed either way once processing returns.
                                if (this.JobProcessor.ProcessJob(allCylinderJobs[i], numJobsByCylinder))
                                {
                                    this.AddItemToCylinderList(cylinderTasks, allCylinderJobs[i].Cylinder, allCylinderJobs[i].CylinderSide, ReceivedJobResult.Executed);
                                }
                                else
                                {
                                    this.AddItemToCylinderList(cylinderTasks, allCylinderJobs[i].Cylinder, allCylinderJobs[i].CylinderSide, ReceivedJobResult.NotCompleted);
                                }

                                cKeyTasksService.DeleteCKeyTasksByJob(allCylinderJobs[i]);
                            }
                            catch
                            {
                                // Processing failed after the job was deleted, so the job is
                                // stored again as Planned with no CKey, and the cylinder is set to
                                // CylinderPlanned.
                                cKeyTasksService.DeleteCKeyTasksByJob(allCylinderJobs[i]);

                                allCylinderJobs[i].Status = JobStatus.Planned;
                                allCylinderJobs[i].IDCKey = 0;

                                cylinderJobsService.CreateCylinderJob(allCylinderJobs[i]);

                                allCylinderJobs[i].Cylinder.JobElementStatus = JobElementStatus.CylinderPlanned;
                                cylindersService.UpdateCylinder(allCylinderJobs[i].Cylinder);

                                this.LogManager.LogTechnical("Error saving job processed to database, re-created the job");

                                ICylinderJobsService jobsService = ServiceLocator.Current.GetService<ICylinderJobsService>();

                                List<Job> jobsList = new List<Job>(jobsService.GetCylinderJobsBySystem(allCylinderJobs[i].Cylinder.IDSystem));

                                List<Job> plannedReprogram = new List<Job>(jobsService.GetCylinderJobsBySystem(allCylinderJobs[i].Cylinder.IDSystem));

                                // The search covers every cylinder job of the system, whatever its
                                // status. A reprogramming job for the same cylinder and side is
                                // created only when none exists, and the dialog is shown only
                                // then.
                                if (plannedReprogram.FindAll(x => x.Cylinder == allCylinderJobs[i].Cylinder && x.Reason == JobReason.Reprogramming && x.CylinderSide == allCylinderJobs[i].CylinderSide).Count == 0)
                                {
                                    // Goes through the IJobActions service, so the new job gets a
                                    // fresh ID and a notification refresh, as any other created
                                    // cylinder job does.
                                    ServiceLocator.Current.GetService<IJobActions>().CreateCylinderJob(allCylinderJobs[i].Cylinder, JobType.Reprogram, JobReason.Reprogramming, 0, allCylinderJobs[i].CylinderSide);

                                    MessageDialogManager.ShowInformation(this.LanguageManager[LanguageItemsListJobMessages._178_RECEIVE_JOB_SAVE_ERROR]);

                                    this.LogManager.LogTechnical("Created a reprogram job after the error");
                                }

                                this.MessageManager.Process<RefreshJobNotificationsMessage>(new RefreshJobNotificationsMessage());

                                // Error has no case in the mapping, so the side is counted as
                                // NotCompleted.
                                this.AddItemToCylinderList(cylinderTasks, allCylinderJobs[i].Cylinder, allCylinderJobs[i].CylinderSide, ReceivedJobResult.Error);

                                continue;
                            }
                        }
                        else
                        {
                            // Jobs not fully executed lose their task rows and return to Planned
                            // with IDCKey 0, so a later send writes all their tasks again.
                            cKeyTasksService.DeleteCKeyTasksByJob(allCylinderJobs[i]);

                            allCylinderJobs[i].Status = JobStatus.Planned;
                            allCylinderJobs[i].IDCKey = 0;

                            cylinderJobsService.UpdateCylinderJob(allCylinderJobs[i]);

                            allCylinderJobs[i].Cylinder.JobElementStatus = JobElementStatus.CylinderPlanned;
                            cylindersService.UpdateCylinder(allCylinderJobs[i].Cylinder);

                            // Set only by a task the key read but had not executed. Read failures
                            // give NotExecuted instead.
                            if (anyTasksExecuted)
                            {
                                this.AddItemToCylinderList(cylinderTasks, allCylinderJobs[i].Cylinder, allCylinderJobs[i].CylinderSide, ReceivedJobResult.NotCompleted);
                            }
                            else
                            {
                                this.AddItemToCylinderList(cylinderTasks, allCylinderJobs[i].Cylinder, allCylinderJobs[i].CylinderSide, ReceivedJobResult.NotExecuted);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any exception while handling one job files its side under Error, which
                        // counts as NotCompleted, and the loop goes on to the next job.
                        this.LogManager.LogException(ex);

                        this.AddItemToCylinderList(cylinderTasks, allCylinderJobs[i].Cylinder, allCylinderJobs[i].CylinderSide, ReceivedJobResult.Error);
                    }
                }

                // Runs once, after every job has been counted, so each side's result reflects all
                // of its jobs.
                this.DefineCylinderListResult(cylinderTasks);

                // NumTotalJobs is the count of jobs loaded at the start, including those that
                // ended in errors.
                this.ParameterManager.AddParameter(new ReceiveJobsFromCKeyResultParameter(allCylinderJobs.Count, cylinderTasks));

                // Reloads the cylinder jobs data.

                ServiceLocator.Current.GetService<ICylinderJobsService>().Reset(ProgramContext.Current.System.CurrentSystem.ID);

                // Sent after the service is reset for the current system, so the list is rebuilt
                // from the changed jobs.
                this.MessageManager.Send<RefreshJobListRequestMessage>(new RefreshJobListRequestMessage());

                this.ProgressViewActions.CloseViewProgress(ViewProgressTaskIDs.ReceiveTasksFromCKey);
            }
            catch (Exception ex)
            {
                this.ProgressViewActions.CloseViewProgress(ViewProgressTaskIDs.ReceiveTasksFromCKey);

                this.ProgressViewActions.ThrowProgressException(ViewProgressTaskIDs.ReceiveTasksFromCKey, ex);
            }
        }

        #endregion

        #region Delete Cylinder Jobs

        /// <summary>
        /// Runs inside the delete view. It expands the rows into the planned jobs of each cylinder
        /// side and removes them one by one inside a transaction scope. Then it stores a result
        /// with both flags false.
        /// </summary>
        private void FinishDeleteCylinderJobs(ObservableCollection<Job> summarizedJobs)
        {
            ICylinderJobsService cylinderJobsService = ServiceLocator.Current.GetService<ICylinderJobsService>();
            JobRemover jobRemover = new JobRemover();

            try
            {
                int totalJobs = summarizedJobs.Count;

                this.ProgressViewActions.SetProgressViewBarMode(ViewProgressTaskIDs.DeleteCylinderJobs, true, false);

                // The bar starts with the row count as its maximum. It is rescaled below once the
                // real jobs are known.
                this.ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.DeleteCylinderJobs, 0, totalJobs, 0);

                List<Job> cylinderAJobs = new List<Job>();

                for (int i = 0; i < totalJobs; i++)
                {
                    Job item = summarizedJobs[i];

                    // Each row is expanded by its own cylinder and side, so a row with TaskQty 3
                    // deletes three jobs.
                    ObservableCollection<Job> tempCylinderJobs = cylinderJobsService.GetPlannedJobsByCylinder(item.Cylinder, item.CylinderSide);

                    for (int j = 0; j < tempCylinderJobs.Count; j++)
                    {
                        cylinderAJobs.Add(tempCylinderJobs[j]);
                    }
                }

                totalJobs = cylinderAJobs.Count;

                using (DatabaseManager.GenerateAsyncTransactionScope())
                {
                    string deleteString = this.LanguageManager[LanguageItemsListJobGlobal._3_JOB_DELETING];

                    for (int i = 0; i < totalJobs; i++)
                    {
                        Job job = cylinderAJobs[i];

                        string message = string.Format(deleteString, i + 1, totalJobs);

                        // The text shows i + 1 while the bar value is i, so the bar lags one step
                        // behind the text.
                        this.ProgressViewActions.SetProgressViewTextAndProgressBarData(ViewProgressTaskIDs.DeleteCylinderJobs, message, 0, totalJobs, i);

                        jobRemover.RemoveCylinderJob(job);
                    }
                }

                // Stored only when every removal went through. A throw skips it, and
                // DeleteCylinderJobs then shows its error text.
                this.ParameterManager.AddParameter(new DeleteJobsResultParameter(false, false));

                this.ProgressViewActions.CloseViewProgress(ViewProgressTaskIDs.DeleteCylinderJobs);
            }
            catch (Exception ex)
            {
                this.ProgressViewActions.CloseViewProgress(ViewProgressTaskIDs.DeleteCylinderJobs);

                this.ProgressViewActions.ThrowProgressException(ViewProgressTaskIDs.DeleteCylinderJobs, ex);
            }
        }

        #endregion

        #region Delete Key Jobs

        /// <summary>
        /// The controller deletion is waited for, so the result parameter exists when
        /// DeleteKeyJobs checks it, and the finally block closes the view only after the work ends.
        /// </summary>
        private void FinishDeleteKeyJobs(ObservableCollection<Job> summarizedJobs)
        {
            // Key jobs are read and removed through the dynamic key job service.
            IDynamicKeyJobsService jobsService = ServiceLocator.Current.GetService<IDynamicKeyJobsService>();
            JobRemover jobRemover = new JobRemover();

            try
            {
                // Starts with neither flag set. Only a partial controller deletion below replaces
                // it.
                DeleteJobsResultParameter deleteJobsResultParameter = new DeleteJobsResultParameter(false, false);

                int totalJobs = summarizedJobs.Count;

                this.ProgressViewActions.SetProgressViewBarMode(ViewProgressTaskIDs.DeleteKeyJobs, true, false);

                this.ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.DeleteKeyJobs, 0, totalJobs, 0);

                List<Job> pendingJobs = new List<Job>();
                List<int> ensureDeletePendingJobs = new List<int>();

                for (int i = 0; i < totalJobs; i++)
                {
                    Job item = summarizedJobs[i];

                    // Every job of the row's key is collected, whatever its status, so one row
                    // clears all jobs of that key.
                    ObservableCollection<Job> tempCylinderJobs = jobsService.GetDynamicKeyJobsByDynamicKey(item.ElectronicKey);

                    for (int j = 0; j < tempCylinderJobs.Count; j++)
                    {
                        // Automatic audit trail reads are skipped, matching the rows from
                        // GetDynamicKeyJobsBySystem.
                        if (tempCylinderJobs[j].Reason == JobReason.ReadAuditTrail)
                        {
                            if (tempCylinderJobs[j].ElectronicKey.AutomaticAT)
                            {
                                continue;
                            }
                        }
                        
                        pendingJobs.Add(tempCylinderJobs[j]);
                    }
                }

                // From here the count covers the expanded key jobs, not the rows.
                totalJobs = pendingJobs.Count;

                using (var scope = DatabaseManager.GenerateAsyncTransactionScope())
                {
                    string deleteString = this.LanguageManager[LanguageItemsListJobGlobal._3_JOB_DELETING];

                    for (int i = 0; i < totalJobs; i++)
                    {
                        Job job = pendingJobs[i];

                        string message = string.Format(deleteString, i + 1, totalJobs);

                        this.ProgressViewActions.SetProgressViewTextAndProgressBarData(ViewProgressTaskIDs.DeleteKeyJobs, message, 0, totalJobs, i);

                        // A job sent to a controller with no linked jobs goes into neither branch,
                        // so it is neither removed nor queued.
                        if (job.Status == JobStatus.SentToController)
                        {
                            if (!String.IsNullOrEmpty(job.LinkedJobs))
                            {
                                // The job was already sent to the Controller: it must be deleted there first.

                                ensureDeletePendingJobs.Add(job.ID);
                            }
                        }
                        else
                        {
                            // delete from CKey the job that is not sent to Controller yet.

                            jobRemover.RemoveDynamicKeyJob(job);
                        }
                    }

                    // The controller is called only when at least one job was queued. Otherwise
                    // the result stays with both flags false.
                    if (ensureDeletePendingJobs.Count > 0)
                    {
                        // deleting from CKey and Controller the job that is already sent to Controller

                        int numDeletedLinkedPendingJobs = 0;

                        IControllerActions controllerActions = ServiceLocator.Current.GetService<IControllerActions>();

                        // The controller call runs inside the transaction scope.
                        // GenerateAsyncTransactionScope is used because the scope has to flow
                        // into the asynchronous controller call.
                        List<int> jobsDeletedFromController = controllerActions.DeleteJobsFromControllerAsync(ensureDeletePendingJobs).GetAwaiter().GetResult();

                        // Only IDs the controller reports as deleted lead to local removal. Jobs
                        // it kept stay in place.
                        for (int i = 0; i < jobsDeletedFromController.Count; i++)
                        {
                            foreach (Job job in pendingJobs)
                            {
                                if (job.ID == jobsDeletedFromController[i])
                                {
                                    // The linked IDs are separated by "|" and empty parts are
                                    // dropped, so "12|15|" gives 12 and 15. int.Parse throws on
                                    // any other text, which sends the whole method to its catch.
                                    string[] linkedJobs = job.LinkedJobs.Split(new string[] { "|" }, System.StringSplitOptions.RemoveEmptyEntries);

                                    for (int j = 0; j < linkedJobs.Length; j++)
                                    {
                                        int jobID = int.Parse(linkedJobs[j]);

                                        Job dynamicKeyJob = jobsService.GetDynamicKeyJobByID(job.IDSystem, jobID);

                                        // A linked ID with no stored job is skipped silently.
                                        if (dynamicKeyJob != null)
                                        {
                                            // delete from CKey the job that is sent to Controller and deleted from Controller

                                            jobRemover.RemoveDynamicKeyJob(dynamicKeyJob);

                                            numDeletedLinkedPendingJobs++;
                                        }
                                    }
                                }
                            }
                        }

                        // Fewer IDs returned than sent sets ErrorInController, which DeleteKeyJobs
                        // shows as its own message.
                        if (jobsDeletedFromController.Count != ensureDeletePendingJobs.Count)
                        {
                            deleteJobsResultParameter = new DeleteJobsResultParameter(false, true);   // Jobs not deleted from Controller
                        }
                    }
                    // Reached only when every step above succeeded. The ?. lets a null scope pass.
                    scope?.Complete();
                }

                this.MessageManager.Send<RefreshLockchartRequestMessage>(new RefreshLockchartRequestMessage());
                this.MessageManager.Send<RefreshJobListRequestMessage>(new RefreshJobListRequestMessage());

                // Stored after the scope ends, so DeleteKeyJobs sees it only once the removals are
                // done.
                this.ParameterManager.AddParameter(deleteJobsResultParameter);
            }
            catch (Exception ex)
            {
                // The catch closes the view and passes the exception on, and the finally block
                // then runs as well.
                this.ProgressViewActions.CloseViewProgress(ViewProgressTaskIDs.DeleteKeyJobs);

                this.ProgressViewActions.ThrowProgressException(ViewProgressTaskIDs.DeleteKeyJobs, ex);
            }
            finally
            {
                this.ProgressViewActions.CloseViewProgress(ViewProgressTaskIDs.DeleteKeyJobs);
            }
        }

        #endregion

        #region Auxiliar Methods

        /// <summary>
        /// Returns GroupSIDWrong of the first registered CKey of the matching type: Master for the
        /// master group, Normal for any other group. With no such CKey it returns false.
        /// </summary>
        private bool CheckMasterGroupSIDVersionWrong(int idSystem, int keyGroupGroup)
        {
            ObservableCollection<CKey> cKeysSystem = CKeysService.GetCKeysBySystem(idSystem);

            int numKeysSystem = cKeysSystem.Count;

            for (int i = 0; i < numKeysSystem; i++)
            {
                CKey registeredCKey = cKeysSystem[i];

                // This test does not change inside the loop, so it fixes which type of CKey is
                // looked for.
                if (keyGroupGroup == MasterCKeyGroup.Value)
                {
                    if (registeredCKey.Type == CKeyType.Master)
                    {
                        return registeredCKey.GroupSIDWrong;
                    }
                }
                else
                {
                    if (registeredCKey.Type == CKeyType.Normal)
                    {
                        return registeredCKey.GroupSIDWrong;
                    }
                }
            }

            // No CKey of the wanted type means the full SID write is used.
            return false;
        }

        #endregion
        #endregion
    }
}
