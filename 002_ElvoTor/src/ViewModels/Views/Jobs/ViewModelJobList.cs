/*
 * Backs a view that shows two job lists for the current system, cylinder jobs and key jobs, each
 * loaded through the job actions service and shown with column layouts stored per user. Commands
 * bound by the view select, delete, send and receive jobs. Sends and deletes act on rows whose
 * Selected flag is set, and the matching can-execute checks scan the same rows. Two messages drive
 * updates: a refresh request reloads whichever list is active, and a job selection change adds or
 * subtracts a task count on SelectedNumTasks. DeferredConstructor has to run after construction to
 * create the commands and choose the first list from the lockchart edit mode, and Dispose
 * unsubscribes and clears the selection flags.
 */
using ElvoTor.Actions.Interfaces;
using ElvoTor.Commands;
using ElvoTor.CLIQApi.Interfaces;
using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.Managers.Languages;
using ElvoTor.Managers.Messages;
using ElvoTor.Managers.Views.Commands.CommandsParameters;
using ElvoTor.Messages.Jobs;
using ElvoTor.Messages.Lockchart;
using ElvoTor.Resources;
using ElvoTor.Services.Interfaces;
using ElvoTor.UIModel.Columns;
using ElvoTor.UIModel.CKeyTasks;
using ElvoTor.Utils.Commands;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.Jobs.JobTaskGenerators;
using ElvoTor.CLIQApi.Exceptions;
using ElvoTor.RemoteController.DataModel;
using ElvoTor.CLIQApi.Types;
using ElvoTor.Types.Jobs;
using ElvoTor.Types.Lockchart;
using ElvoTor.Types.UserRights;
using ElvoTor.ViewModels.Bases;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;

namespace ElvoTor.ViewModels.Views.Jobs
{
    public class ViewModelJobList : ViewModelBase
    {
        #region Services and Actions Instances
        /// <summary>
        /// Resolves the service from the service locator on first access and caches it in the
        /// backing field, so later reads skip the lookup.
        /// </summary>
        private IConfigurationService ConfigurationService
        {
            get
            {
                if (m_ConfigurationService == null)
                {
                    m_ConfigurationService = ServiceLocator.Current.GetService<IConfigurationService>();
                }
                return m_ConfigurationService;
            }
        }

        private IConfigurationService m_ConfigurationService;
        /// <summary>
        /// Resolved lazily and cached the same way as the configuration service.
        /// </summary>
        private IJobActions JobActions
        {
            get
            {
                if (m_JobActions == null)
                {
                    m_JobActions = ServiceLocator.Current.GetService<IJobActions>();
                }
                return m_JobActions;
            }
        }
        private IJobActions m_JobActions;
        /// <summary>
        /// Resolved lazily and cached the same way as the configuration service.
        /// </summary>
        private IColumnsActions ColumnsActions
        {
            get
            {
                if (m_ColumnsActions == null)
                {
                    m_ColumnsActions = ServiceLocator.Current.GetService<IColumnsActions>();
                }
                return m_ColumnsActions;
            }
        }
        private IColumnsActions m_ColumnsActions;
        #endregion

        #region Constructors
        /// <summary>
        /// Subscribing happens at construction, before DeferredConstructor has created any command
        /// or loaded any list. Dispose is the only place that unsubscribes.
        /// </summary>
        public ViewModelJobList()
            : base()
        {
            RegisterForMessages();
        }




        #endregion

        #region ViewModelBase Methods
        /// <summary>
        /// Clears the key-list guard so that the next ReloadKeyJobList call loads instead of
        /// returning early. Commands are built before UpdateListSelection, whose property setters
        /// may reload the cylinder list.
        /// </summary>
        public override void DeferredConstructor()
        {
            _KeyListReloadedOvercylManager = false;
            InitializeCommands();
            SetupWindowButtons();
            UpdateListSelection();
        }

        /// <summary>
        /// Unsubscribing first stops refresh and selection messages from reaching this instance
        /// while it is torn down. Each list is unselected only if it was loaded, because both
        /// unselect methods run foreach over the collection without a null check, and foreach over
        /// null throws.
        /// </summary>
        public override void Dispose()
        {
            UnregisterFromMessages();
            if (Items != null)
            {
                UnselectAll(null);
            }
            if (ItemsKeys != null)
            {
                UnselectAllKeys(null);
            }
            base.Dispose();
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Holds the cylinder jobs for the current system. Each reload replaces this reference
        /// instead of updating it in place, which is why ReloadCylJobList raises Changed for Items.
        /// </summary>
        public ObservableCollection<Job> Items
        {
            get
            {
                return m_Items;
            }
        }

        /// <summary>
        /// Stores the index of the chosen job so the next reload can return to the same position.
        /// While _CylListReload is true, the index is left unchanged so the view rebinding to a new
        /// collection cannot overwrite it. A null value also leaves the stored index unchanged.
        /// </summary>
        public Job SelectedCylJob
        {
            get
            {
                return m_SelectedCylJob;
            }
            set
            {
                m_SelectedCylJob = value;

                if (value != null && !_CylListReload)
                {
                    m_SelectedCylJobIndex = m_Items.IndexOf(value);
                }

                Changed("SelectedCylJob");
            }
        }

        /// <summary>
        /// Holds the key jobs for the current system. Each ReloadKeyJobList call that passes its
        /// guard replaces this reference.
        /// </summary>
        public ObservableCollection<Job> ItemsKeys
        {
            get
            {
                return m_ItemsKeys;
            }
        }

        /// <summary>
        /// Tracks the position like SelectedCylJob, guarded by _KeyListReload so that rebinding the
        /// key list does not change the stored index.
        /// </summary>
        public Job SelectedKeyJob
        {
            get
            {
                return m_SelectedKeyJob;
            }
            set
            {
                m_SelectedKeyJob = value;

                if (value != null && !_KeyListReload)
                {
                    m_SelectedKeyJobIndex = m_ItemsKeys.IndexOf(value);
                }

                Changed("SelectedKeyJob");
            }
        }

        /// <summary>
        /// Layout for the cylinder grid. FillColumnLists loads it once and keeps it for the
        /// lifetime of the instance.
        /// </summary>
        public ColumnsDataModel Columns
        {
            get
            {
                return m_Columns;
            }
            set
            {
                m_Columns = value;
                Changed("Columns");
            }
        }

        public ColumnsDataModel ColumnsKeys
        {
            get
            {
                return m_ColumnsKeys;
            }
            set
            {
                m_ColumnsKeys = value;
                Changed("ColumnsKeys");
            }
        }

        /// <summary>
        /// Setting this property leaves m_JobKeyListSelected unchanged. Once LoadForm has run, any
        /// assignment shows a localized message dialog, including the false that the
        /// JobCylinderListSelected setter writes.
        /// </summary>
        public bool JobKeyListSelected
        {
            get
            {
                return m_JobKeyListSelected;
            }
            set
            {
                if (_IsFormLoaded)
                {
                    MessageDialogManager.ShowDemo(LanguageManager["MLS_JOBS_DEMO_KEY_DETECTED"]);
                }
            }
        }

        /// <summary>
        /// Setting true pauses key detection through a message and then reloads the cylinder jobs,
        /// which also resets all task counters to zero. It then assigns false to
        /// JobKeyListSelected. Setting false only stores the flag and raises the notification.
        /// </summary>
        public bool JobCylinderListSelected
        {
            get
            {
                return m_JobCylinderListSelected;
            }
            set
            {
                m_JobCylinderListSelected = value;
                if (value)
                {
                    PauseKeyDetection();
                    ReloadCylJobList();
                    JobKeyListSelected = false;
                }

                Changed("JobCylinderListSelected");
            }
        }

        /// <summary>
        /// Evaluated on every binding read: the user-rights actions are queried each time and the
        /// result is not cached.
        /// </summary>
        public bool SendJobsToCKeyEnabled
        {
            get
            {
                return ServiceLocator.Current.GetService<IUserRightsActions>().CheckEditUserRight(UserRightItemType.SendJobsToCKey, false);
            }

        }

        /// <summary>
        /// Each counter setter also raises notifications for the other counters and for
        /// TotalNumTasks. TotalNumTasks has no setter, so its bindings only refresh through these
        /// calls.
        /// </summary>
        public int MaxNumTasks
        {
            get
            {
                return _MaxNumTasks;
            }
            set
            {
                _MaxNumTasks = value;
                Changed("MaxNumTasks");
                Changed("TotalNumTasks");
                Changed("UsedNumTasks");
                Changed("MaxNumTasks");
            }
        }

        public int UsedNumTasks
        {
            get
            {
                return _UsedNumTasks;
            }
            set
            {
                _UsedNumTasks = value;
                Changed("UsedNumTasks");
                Changed("TotalNumTasks");
                Changed("UsedNumTasks");
                Changed("MaxNumTasks");
            }
        }

        public int SelectedNumTasks
        {
            get
            {
                return _SelectedNumTasks;
            }
            set
            {
                _SelectedNumTasks = value;
                Changed("SelectedNumTasks");
                Changed("TotalNumTasks");
                Changed("UsedNumTasks");
                Changed("MaxNumTasks");
            }
        }

        /// <summary>
        /// Derived value: tasks already used plus tasks of the currently selected jobs. For
        /// example, UsedNumTasks 0 and SelectedNumTasks 12 give 12.
        /// </summary>
        public int TotalNumTasks
        {
            get
            {
                return UsedNumTasks + SelectedNumTasks;
            }
        }

        public bool ShowCapacityFeedback
        {
            get
            {
                return m_ShowCapacityFeedback;
            }
            set
            {
                m_ShowCapacityFeedback = value;
                Changed("ShowCapacityFeedback");
                Changed("TotalNumTasks");
                Changed("UsedNumTasks");
                Changed("MaxNumTasks");
            }
        }

        #endregion
        #region Private Methods

        /// <summary>
        /// Returns at once unless the cylinder list is shown. It hides the feedback first, and
        /// shows it again only if a key is inserted at the system-key port and that key is
        /// authenticated. In that case MaxNumTasks becomes 1500 and UsedNumTasks becomes 0. If
        /// either check fails, the method returns with the feedback still hidden.
        /// </summary>
        public void CheckLOTIfNeeded()
        {
            if (!JobCylinderListSelected)
            {
                return;
            }
            ShowCapacityFeedback = false;

            var authenticationActions = ServiceLocator.Current.GetService<IAuthenticationActions>();

            if (!authenticationActions.IsCKeyInserted(CLIQAPIPDPort.SystemKey, silent: false))
            {
                return;
            }

            if (!authenticationActions.IsAuthenticatedCKeyInserted(CLIQAPIPDPort.SystemKey))
            {
                return;
            }

            m_CapacityFeedbackNeeded = true;

            MaxNumTasks = 1500;
            UsedNumTasks = 0;

            ShowCapacityFeedback = true;
        }

        /// <summary>
        /// Mechanical edit mode shows the cylinder list. Every other mode goes through the
        /// JobKeyListSelected setter, which only stores nothing and may show a message.
        /// </summary>
        private void UpdateListSelection()
        {
            // set proper type list visible on the form load
            if (ProgramContext.Current.Lockchart.LockchartEditMode == LockchartEditMode.Mechanical)
            {
                JobCylinderListSelected = true;
            }
            else
            {
                JobKeyListSelected = true;
            }
        }

        /// <summary>
        /// Reloads the list that is currently shown. On the cylinder path, capacity feedback is
        /// checked again after the reload. The key path clears the guard flag first, because
        /// ReloadKeyJobList returns early while that flag is set.
        /// </summary>
        private void ReloadJobList()
        {
            if (JobCylinderListSelected)
            {
                ReloadCylJobList();
                CheckLOTIfNeeded();
            }
            else
            {
                _KeyListReloadedOvercylManager = false;
                ReloadKeyJobList();
            }
        }

        /// <summary>
        /// Replaces m_Items with a freshly fetched collection for the current system ID, resets the
        /// task counters and makes sure the column layouts exist. After notifying the view, it
        /// restores the remembered index, falling back to the first job if the list is now shorter.
        /// For example, index 5 with 3 jobs selects job 0, and index 1 with 3 jobs selects job 1.
        /// An empty list leaves the earlier SelectedCylJob in place. Any exception is caught and
        /// shown as a localized error.
        /// </summary>
        private void ReloadCylJobList()
        {
            try
            {
                _CylListReload = true;
                m_Items = JobActions.GetCylinderJobsBySystem(ProgramContext.Current.System.CurrentSystem.ID);

                ResetNumTaskToZero();
                FillColumnLists();

                Changed("Items");
                _CylListReload = false;

                if (m_Items.Count > 0)
                {
                    if (m_SelectedCylJobIndex > m_Items.Count - 1)
                    {
                        SelectedCylJob = m_Items[0];
                    }
                    else
                    {
                        SelectedCylJob = m_Items[m_SelectedCylJobIndex];
                    }
                }
            }
            catch
            {
                MessageDialogManager.ShowError(LanguageManager["MLS_JOBS_DEMO_ERROR_RELOAD_JOBS"]);
            }

        }

        /// <summary>
        /// Zeroing SelectedNumTasks matters because otherwise it only changes by adding or
        /// subtracting per-job task sums in the selection callback.
        /// </summary>
        private void ResetNumTaskToZero()
        {
            MaxNumTasks = 0;
            UsedNumTasks = 0;
            SelectedNumTasks = 0;
        }

        /// <summary>
        /// Loads the key jobs, then blocks further loads until something clears
        /// _KeyListReloadedOvercylManager; ReloadJobList and DeferredConstructor both do that. The
        /// flag is set only after a load succeeds, so after an exception the next call tries again.
        /// The selection index is restored by the same fall-back-to-first rule as the cylinder
        /// list.
        /// </summary>
        private void ReloadKeyJobList()
        {
            try
            {
                if (_KeyListReloadedOvercylManager)
                {
                    return;
                }
                _KeyListReload = true;
                m_ItemsKeys = JobActions.GetDynamicKeyJobsBySystem(ProgramContext.Current.System.CurrentSystem.ID);

                FillColumnLists();

                Changed("ItemsKeys");
                _KeyListReload = false;

                if (m_ItemsKeys.Count > 0)
                {

                    if (m_SelectedKeyJobIndex > m_ItemsKeys.Count - 1)
                    {
                        SelectedKeyJob = m_ItemsKeys[0];
                    }
                    else
                    {
                        SelectedKeyJob = m_ItemsKeys[m_SelectedKeyJobIndex];
                    }
                }
                _KeyListReloadedOvercylManager = true;

            }

            catch
            {
                MessageDialogManager.ShowError(LanguageManager["MLS_JOBS_DEMO_ERROR_RELOAD_KEY_JOBS"]);
            }

        }

        /// <summary>
        /// Loads each layout only while its field is null, keyed by list section, current system ID
        /// and authenticated user ID. Later calls reuse the stored layouts.
        /// </summary>
        private void FillColumnLists()
        {
            if (m_Columns == null)
            {
                Columns = ColumnsActions.GetColumnsByUser(ColumnsSection.JobCylinderList, ProgramContext.Current.System.CurrentSystem.ID, ProgramContext.Current.Authentication.AuthenticatedUser.ID);
            }

            if (m_ColumnsKeys == null)
            {
                ColumnsKeys = ColumnsActions.GetColumnsByUser(ColumnsSection.JobKeyList, ProgramContext.Current.System.CurrentSystem.ID, ProgramContext.Current.Authentication.AuthenticatedUser.ID);
            }
        }

        private void SetupWindowButtons()
        {
            CloseVisible = true;
            IsResizable = true;
            MaximizeVisible = true;
            RestoreVisible = true;
        }


        /// <summary>
        /// Only planned jobs qualify, the same status that SelectAll marks. The loop indexes Items
        /// directly, so Items has to be loaded before this runs.
        /// </summary>
        private ObservableCollection<Job> GetSelectedCylJobs()
        {
            ObservableCollection<Job> returnCollection = new ObservableCollection<Job>();

            int colSource = Items.Count;
            for (int i = 0; i < colSource; i++)
            {
                Job elm = Items[i];
                if (elm.Status == JobStatus.Planned && elm.Selected)
                {
                    returnCollection.Add(elm);
                }
            }

            return returnCollection;
        }


        /// <summary>
        /// No status filter: every selected key job is returned.
        /// </summary>
        private ObservableCollection<Job> GetSelectedKeyJobs()
        {
            ObservableCollection<Job> returnCollection = new ObservableCollection<Job>();

            int colSource = ItemsKeys.Count;
            for (int i = 0; i < colSource; i++)
            {
                Job elm = ItemsKeys[i];
                if (elm.Selected)
                {
                    returnCollection.Add(elm);
                }
            }

            return returnCollection;
        }

        /// <summary>
        /// Called whenever the cylinder list is selected.
        /// </summary>
        private void PauseKeyDetection()
        {
            // pause key detector using a message
            PauseLockchartKeyDetectorRequestMessage requestMsg = new PauseLockchartKeyDetectorRequestMessage();
            MessageManager.Process<PauseLockchartKeyDetectorRequestMessage>(requestMsg);
        }

        private void ResumeKeyDetection()
        {
            // resume key detector using a message
            ResumeLockchartKeyDetectorRequestMessage requestMsg = new ResumeLockchartKeyDetectorRequestMessage();
            MessageManager.Process<ResumeLockchartKeyDetectorRequestMessage>(requestMsg);
        }



        #endregion  
        #region ICommands

        /// <summary>
        /// Both column-change commands are created without parameters in InitializeCommands.
        /// </summary>
        public ICommand CmdChangeColumns
        {
            get
            {
                return m_CmdChangeColumns;
            }
            set
            {
                m_CmdChangeColumns = value;
            }
        }

        public ICommand CmdChangeColumnsKeys
        {
            get
            {
                return m_CmdChangeColumnsKeys;
            }
            set
            {
                m_CmdChangeColumnsKeys = value;
            }
        }


        public ICommand SelectAllCommand
        {
            get
            {
                return selectAllCommand;
            }
            set
            {
                selectAllCommand = value;
            }
        }

        public ICommand UnselectAllCommand
        {
            get
            {
                return unselectAllCommand;
            }
            set
            {
                unselectAllCommand = value;
            }
        }

        public ICommand SendJobsCommand
        {
            get
            {
                return sendJobsCommand;
            }
            set
            {
                sendJobsCommand = value;
            }
        }

        public ICommand ReceiveJobsCommand
        {
            get
            {
                return receiveJobsCommand;
            }
            set
            {
                receiveJobsCommand = value;
            }
        }

        public ICommand DeleteJobsCommand
        {
            get
            {
                return deleteJobsCommand;
            }

            set
            {
                deleteJobsCommand = value;
            }
        }

        public ICommand SelectAllKeysCommand
        {
            get
            {
                return selectAllKeysCommand;
            }
            set
            {
                selectAllKeysCommand = value;
            }
        }

        public ICommand UnselectAllKeysCommand
        {
            get
            {
                return unselectAllKeysCommand;
            }
            set
            {
                unselectAllKeysCommand = value;
            }
        }

        public ICommand DeleteJobsKeysCommand
        {
            get
            {
                return deleteJobsKeysCommand;
            }
            set
            {
                deleteJobsKeysCommand = value;
            }
        }


        public ICommand SendJobsToControllerCommand
        {
            get
            {
                return sendJobsToControllerCommand;
            }

            set
            {
                sendJobsToControllerCommand = value;
            }
        }

        public ICommand ReceiveJobsFromControllerCommand
        {
            get
            {
                return receiveJobsFromControllerCommand;
            }

            set
            {
                receiveJobsFromControllerCommand = value;
            }
        }

        public ICommand WindowLoaded
        {
            get
            {
                return windowLoaded;
            }

            set
            {
                windowLoaded = value;
            }
        }

        /// <summary>
        /// Every command property is null until this runs from DeferredConstructor. Cylinder
        /// commands act on Items and key commands on ItemsKeys. Most RelayCommands pair an action
        /// with a check that scans those rows. WindowLoaded only sets _IsFormLoaded.
        /// </summary>
        private void InitializeCommands()
        {
            CloseViewCommandParams = new CloseViewCommandParams(this.ViewID);

            CmdChangeColumns = new ChangeColumnsCommand();

            SelectAllCommand = new RelayCommand(SelectAll);
            UnselectAllCommand = new RelayCommand(UnselectAll);
            SendJobsCommand = new RelayCommand(SendJobsToDevice, CanSendJobsToDevice);
            ReceiveJobsCommand = new RelayCommand(ReceiveJobsFromDevice, CanReceiveJobsFromDevice);

            CmdChangeColumnsKeys = new ChangeColumnsCommand();

            DeleteJobsCommand = new RelayCommand(DeleteJobs, CanDeleteJobs);

            SelectAllKeysCommand = new RelayCommand(SelectAllKeys);
            UnselectAllKeysCommand = new RelayCommand(UnselectAllKeys);
            DeleteJobsKeysCommand = new RelayCommand(DeleteKeyJobs, CanDeleteKeyJobs);

            SendJobsToControllerCommand = new RelayCommand(SendJobsToController, CanSendJobsToController);
            ReceiveJobsFromControllerCommand = new RelayCommand(ReceiveJobsFromController, CanReceiveJobsFromController);

            WindowLoaded = new RelayCommand(LoadForm);

        }

        /// <summary>
        /// Stays false until the view fires WindowLoaded. Until then, assignments to
        /// JobKeyListSelected show no dialog.
        /// </summary>
        private Boolean _IsFormLoaded = false;

        private void LoadForm(object param)
        {
            _IsFormLoaded = true;
        }


        /// <summary>
        /// Skips jobs that are not planned. GetSelectedCylJobs filters on the same status, so other
        /// jobs would be ignored even if they were selected.
        /// </summary>
        private void SelectAll(object param)
        {
            foreach (Job job in Items)
            {
                if (job.Status == JobStatus.Planned)
                {
                    job.Selected = true;
                }
            }
        }

        /// <summary>
        /// Clears the flag on every job, whatever its status.
        /// </summary>
        private void UnselectAll(object param)
        {
            foreach (Job job in Items)
            {
                job.Selected = false;
            }
        }

        /// <summary>
        /// Returns true at the first job that is both planned and selected. This is the same test
        /// GetSelectedCylJobs uses, so an enabled command always has at least one job to send.
        /// </summary>
        private bool CanSendJobsToDevice(object param)
        {
            if (Items == null)
            {
                return false;
            }
            foreach (Job job in Items)
            {
                if (job.Status == JobStatus.Planned && job.Selected)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Sends the selected planned jobs, then clears every selection flag. Finally it shows two
        /// localized lines joined by a newline.
        /// </summary>
        private void SendJobsToDevice(object param)
        {
            ObservableCollection<Job> items = GetSelectedCylJobs();
            JobActions.SendCylinderTasksToCKey(items);
            UnselectAll(null);
            String mainMessage = LanguageManager["MLS_JOBS_DEMO_TASK_DONE"];
            mainMessage += Environment.NewLine;
            mainMessage += LanguageManager["MLS_JOBS_DEMO_TASK_DONE_NEXTSTEP"];
            MessageDialogManager.ShowDemo(mainMessage);
        }

        /// <summary>
        /// Enabled when any pending job belongs to the authenticated key, matched on both group and
        /// UID. The authenticated key is read from the program context on each check.
        /// </summary>
        private bool CanReceiveJobsFromDevice(object param)
        {
            if (Items == null)
            {
                return false;
            }
            foreach (Job job in Items)
            {
                if (job.Status == JobStatus.Pending
                && job.CKey.CLIQGroup == ProgramContext.Current.Authentication.AuthenticatedCKey.CLIQGroup
                && job.CKey.CLIQUID == ProgramContext.Current.Authentication.AuthenticatedCKey.CLIQUID)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Clears the selection first. The receive call takes no job list, so JobActions decides
        /// which tasks are read back.
        /// </summary>
        private void ReceiveJobsFromDevice(object param)
        {
            UnselectAll(null);
            JobActions.ReceiveCylinderTasksFromCKey();
        }

        private bool CanDeleteJobs(object param)
        {
            if (Items == null)
            {
                return false;
            }
            foreach (Job job in Items)
            {
                if (job.Status == JobStatus.Planned && job.Selected)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Read-only mode shows a notice and returns before anything is deleted. Otherwise the
        /// selected planned jobs are deleted, and this method does not reload the list itself.
        /// </summary>
        private void DeleteJobs(object param)
        {

            if (ProgramContext.Current.IsReadOnlyMode)
            {
                MessageDialogManager.ShowReadOnlyMode();
                return;
            }

            ObservableCollection<Job> items = GetSelectedCylJobs();

            JobActions.DeleteCylinderJobs(items, false);
        }

        /// <summary>
        /// Unlike SelectAll, marks every key job with no status check.
        /// </summary>
        private void SelectAllKeys(object param)
        {
            foreach (Job job in ItemsKeys)
            {
                job.Selected = true;
            }
        }

        private void UnselectAllKeys(object param)
        {
            foreach (Job job in ItemsKeys)
            {
                job.Selected = false;
            }
        }

        /// <summary>
        /// Enabled as soon as any key job is selected.
        /// </summary>
        private bool CanDeleteKeyJobs(object param)
        {
            if (ItemsKeys == null)
            {
                return false;
            }

            foreach (Job job in ItemsKeys)
            {
                if (job.Selected)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Deletes every selected key job, whatever its status.
        /// </summary>
        private void DeleteKeyJobs(object param)
        {
            ObservableCollection<Job> items = GetSelectedKeyJobs();

            JobActions.DeleteKeyJobs(items, false);

        }

        /// <summary>
        /// Enabled when at least one selected job does not have SentToController status. The send
        /// itself still passes every selected job, including jobs already sent.
        /// </summary>
        private bool CanSendJobsToController(object param)
        {

            if (ItemsKeys == null)
            {
                return false;
            }
            else
            {
                foreach (Job item in ItemsKeys)
                {
                    if (item.Status != JobStatus.SentToController)
                    {
                        if (item.Selected)
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Starts the asynchronous send and returns without waiting for it to finish. The returned
        /// task is only held in a local variable.
        /// </summary>
        private void SendJobsToController(object param)
        {

            // determine the Jobs to be sent
            ObservableCollection<Job> collection = GetSelectedKeyJobs();

            // send jobs to remote controller
            var sendJobsTask = ServiceLocator.Current.GetService<IControllerActions>().SendJobsToControllerAsync(collection, true);
        }

        /// <summary>
        /// Enabled while any key job, selected or not, has SentToController status.
        /// </summary>
        private bool CanReceiveJobsFromController(object param)
        {

            if (ItemsKeys == null)
            {
                return false;
            }
            else
            {
                foreach (Job item in ItemsKeys)
                {
                    if (item.Status == JobStatus.SentToController)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// No job list is passed, so the current selection has no effect on this request.
        /// </summary>
        private void ReceiveJobsFromController(object param)
        {

            // try to retrieve the job collection from remote controller
            var receiveControllerJobsTask = ServiceLocator.Current.GetService<IControllerActions>().ReceiveJobsFromController(false);
        }

        #endregion

        #region MessageManager
        /// <summary>
        /// Both subscriptions use method groups, so UnregisterFromMessages can remove them by
        /// passing the same methods.
        /// </summary>
        private void RegisterForMessages()
        {
            MessageManager.Subscribe<RefreshJobListRequestMessage>(RefreshJobListRequestMessageCallBack, false);
            MessageManager.Subscribe<SelectedChangedJobMessage>(SelectedChangedJobMessageCallBack, false);
        }

        private void UnregisterFromMessages()
        {
            MessageManager.Unsubscribe<RefreshJobListRequestMessage>(RefreshJobListRequestMessageCallBack);
            MessageManager.Unsubscribe<SelectedChangedJobMessage>(SelectedChangedJobMessageCallBack);
        }

        /// <summary>
        /// Reloads only the list that is currently shown.
        /// </summary>
        private void RefreshJobListRequestMessageCallBack(RefreshJobListRequestMessage message)
        {
            ReloadJobList();
        }

        /// <summary>
        /// Only cylinder jobs affect the counter. It sums the generated task counts of every
        /// planned job on the message job's cylinder and side. It adds that sum when the job is now
        /// selected and subtracts it when the job is now unselected. For example, two planned jobs
        /// that produce 3 and 4 tasks give 7: selecting adds 7, unselecting subtracts 7.
        /// </summary>
        private void SelectedChangedJobMessageCallBack(SelectedChangedJobMessage message)
        {
            if (message.Job.ElementType != JobElement.Cylinder)
            {
                return;
            }
            ObservableCollection<Job> cylinderJobs = ServiceLocator.Current.GetService<ICylinderJobsService>().GetPlannedJobsByCylinder(message.Job.Cylinder, message.Job.CylinderSide);

            int jobsCount = cylinderJobs.Count;
            int cumulatedTasks = 0;
            JobTaskGenerator jobTaskGenerator = new JobTaskGenerator();
            for (int i = 0; i < jobsCount; i++)
            {
                Job currentJob = cylinderJobs[i];
                List<CKeyTaskInformation> taskList = jobTaskGenerator.GenerateJobTasks(currentJob);
                cumulatedTasks += taskList.Count;
            }

            if (message.Job.Selected)
            {
                SelectedNumTasks += cumulatedTasks;
            }

            if(!message.Job.Selected)
            {
                SelectedNumTasks -= cumulatedTasks;
            }
        }
        #endregion

        #region Local Variables
        private bool m_CapacityFeedbackNeeded = false;
        private ColumnsDataModel m_Columns;
        private ColumnsDataModel m_ColumnsKeys;
        private ObservableCollection<Job> m_Items;
        private ObservableCollection<Job> m_ItemsKeys;
        private bool m_JobKeyListSelected;
        /// <summary>
        /// These two flags are true only while a reload is rebinding its collection. While set, the
        /// selected-job setters skip index tracking.
        /// </summary>
        private bool _KeyListReload;
        private bool _CylListReload;
        private bool m_JobCylinderListSelected;
        private Job m_SelectedCylJob;
        private Job m_SelectedKeyJob;
        /// <summary>
        /// Remembered positions that the reloads restore. They start at 0, so the first load
        /// selects the first job.
        /// </summary>
        private int m_SelectedCylJobIndex = 0;
        private int m_SelectedKeyJobIndex = 0;
        /// <summary>
        /// While true, ReloadKeyJobList returns without loading.
        /// </summary>
        private bool _KeyListReloadedOvercylManager = false;
        private int _MaxNumTasks = 0;
        private int _UsedNumTasks = 0;
        private int _SelectedNumTasks = 0;
        /// <summary>
        /// Starts true. CheckLOTIfNeeded hides it and shows it again only after both key checks
        /// pass.
        /// </summary>
        private bool m_ShowCapacityFeedback = true;
        #endregion  
        #region Command properties
        private ICommand m_CmdChangeColumns;
        private ICommand m_CmdChangeColumnsKeys;
        #endregion
        #region Commands
        /// <summary>
        /// Assigned once in InitializeCommands and exposed through the command properties above.
        /// </summary>
        private ICommand selectAllCommand;
        private ICommand unselectAllCommand;
        private ICommand sendJobsCommand;
        private ICommand receiveJobsCommand;
        private ICommand deleteJobsCommand;
        private ICommand selectAllKeysCommand;
        private ICommand unselectAllKeysCommand;
        private ICommand deleteJobsKeysCommand;
        private ICommand sendJobsToControllerCommand;
        private ICommand receiveJobsFromControllerCommand;
        private ICommand windowLoaded;

        #endregion
    }
}
