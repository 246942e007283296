/*
 * Creates the lockchart view model's relay commands and implements the handlers behind them. The
 * handlers expand and collapse nodes, open cards for the selected items, switch edit mode, apply
 * dynamic key changes, fix accesses and scan a key. The lockchart keeps two paired lists for each
 * axis (keyListItems with otherKeyListItems, cylinderListItems with otherCylinderListItems), and
 * every node handler changes the entry at the same index in both lists. Program-wide state is read
 * and written through ProgramContext.Current.Lockchart, chiefly KeyBeingEdited and the edit mode.
 * The command properties declared here stay null until InitializeCommands has assigned them.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Threading.Tasks;
using System.Collections.Generic;
using ElvoTor.Types.ElectronicSchedules;
using ElvoTor.Types.EventLog;
using ElvoTor.Types.GoodNightCount;
using ElvoTor.Types.Language;
using ElvoTor.Types.LogFile;
using ElvoTor.Types.Lockchart;
using ElvoTor.Types.Lists;
using ElvoTor.Types.Lists.SortKey;
using ElvoTor.Types.Lists.Filter;
using ElvoTor.Types.Managers;
using ElvoTor.Types.Report;
using ElvoTor.Types.Reporting;
using ElvoTor.Utils.Commands;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Messages;
using ElvoTor.Messages.List;
using ElvoTor.Messages.Lockchart;
using ElvoTor.Messages.Reporting;
using ElvoTor.ViewModels.Interfaces;
using ElvoTor.ViewModels.Interfaces.Fragments.Lockchart;
using ElvoTor.DataModel.Authorizations;
using ElvoTor.DataModel.Lockchart;
using ElvoTor.DataModel.MasterKeysSystem;
using ElvoTor.Managers.MessageDialogs.Types;
using ElvoTor.Services.Interfaces;
using ElvoTor.Reporting.Bases;
using ElvoTor.UIModel;
using ElvoTor.UIModel.ViewModels.Interfaces.Fragments;
using ElvoTor.UIModel.ViewProgressTasks;
using ElvoTor.UIModel.Wires;
using ElvoTor.Actions.Interfaces;
using ElvoTor.Commands;
using ElvoTor.Context;
using ElvoTor.Context.Interfaces;
using ElvoTor.Plugins.Filtering.Criteria;
using ElvoTor.Plugins.Filtering.Engines;
using ElvoTor.Plugins.Filtering.Interfaces;
using ElvoTor.Plugins.Log.Interface;
using ElvoTor.Plugins.Log.Types;
using ElvoTor.Plugins.Reporting.Enums;
using ElvoTor.DataModel;
using ElvoTor.DataModel.Lists.KeyList;
using ElvoTor.DataModel.Lists.CylinderList;
using ElvoTor.DataModel.Lists.KeyPropertiesList;
using ElvoTor.DataModel.Lists.SortKeyJobList;
using ElvoTor.CustomControls;
using ElvoTor.CustomControls.Interfaces;
using ElvoTor.CustomControls.UniversalList.Interfaces;
using ElvoTor.CustomControls.UniversalList;
using ElvoTor.CLIQApi.Parts.Language.Interfaces;
using ElvoTor.CLIQApi.Parts.DataModel.Commands;
using ElvoTor.CLIQApi.Types;
using ElvoTor.UIModel.Authorization;
using ElvoTor.UIModel.Debugger.Tool.Interface;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.DataModel.Devices;
using ElvoTor.DataModel.Locks;
using ElvoTor.DataModel.Openings;
using ElvoTor.DataModel.Types.Devices.Struct;
using ElvoTor.DataModel.Types.Lock.Cliq;
using ElvoTor.CLIQApi.Types.Authorization;
using ElvoTor.Managers;
using ElvoTor.Managers.MessageDialogs;
using ElvoTor.Plugins.RemoteService.Types;
using ElvoTor.UIModel.ViewModels.Interfaces;
using ElvoTor.UIModel.ViewModels.Interfaces.Windows;
using ElvoTor.UIModel.ViewModels.Interfaces.Views;
using ElvoTor.WindowsAndPages.Windows;
using ElvoTor.WindowsAndPages.Windows.WindowTypes;
using ElvoTor.Types.Jobs;
using ElvoTor.Types;
using ElvoTor.Types.Keys;
using ElvoTor.Common;
using ElvoTor.Utils;
using ElvoTor.DataModel.Lists.JobList;
using ElvoTor.ViewModels.Fragments;
using ElvoTor.Controllers;
using ElvoTor.CLIQApi;
using ElvoTor.Channel;
using ElvoTor.ViewModels;
using ElvoTor.ViewModels.Base;
using ElvoTor.ViewModels.Bases;
using ElvoTor.WindowsAndPages;
using ElvoTor.WindowsAndPages.Windows.Managers;
using ElvoTor.DataModel.Lists.CompatibilityList;
using ElvoTor.DataModel.Maintenance;
using ElvoTor.ViewModels.Fragments.Grid;
using ElvoTor.Context.Database;
using ElvoTor.CustomControls.Filtering.Interfaces;

namespace ElvoTor.ViewModels.Fragments.Lockchart
{
    public partial class ViewModelFragmentLockchart : ViewModelSearchableLockchart<KeyListItemAdapter, CylinderListItemAdapter>
    {
        #region Properties 

        #region Commands

        /// <summary>
        /// Bound in InitializeCommands to a handler that shows a demo notice and then enters
        /// cylinder edit mode.
        /// </summary>
        public ICommand KeyEditModeCommand { get; set; }

        /// <summary>
        /// Enabled only while the cylinder list service reports its data as loaded.
        /// </summary>
        public ICommand CylinderEditModeCommand { get; set; }

        /// <summary>
        /// Opens the card of whichever selection holds keys, which depends on whether the lockchart
        /// is flipped.
        /// </summary>
        public ICommand OpenKeyCardCommand { get; set; }

        /// <summary>
        /// Opens the card of whichever selection holds cylinders, the counterpart of
        /// OpenKeyCardCommand.
        /// </summary>
        public ICommand OpenCylinderCardCommand { get; set; }

        /// <summary>
        /// Its can-execute predicate is also re-checked inside the handler, so calling Execute
        /// directly cannot skip the guard.
        /// </summary>
        public ICommand ApplyDKChangesCommand { get; set; }

        /// <summary>
        /// Toggles all key-line nodes: if any is open, all are closed, otherwise all are opened.
        /// </summary>
        public ICommand OpenCloseKeyNodesCommand { get; private set; }

        public ICommand OpenKeyNodesCommand { get; private set; }

        public ICommand CloseKeyNodesCommand { get; private set; }

        /// <summary>
        /// Toggles all cylinder-group nodes with the same rule as the key toggle.
        /// </summary>
        public ICommand OpenCloseCylinderNodesCommand { get; private set; }

        public ICommand OpenCylinderNodesCommand { get; private set; }

        public ICommand CloseCylinderNodesCommand { get; private set; }

        /// <summary>
        /// Asks for confirmation before running and ends by calling ChangeSystem.
        /// </summary>
        public ICommand FixAccessesCommand { get; private set; }

        /// <summary>
        /// Hides the base class command of the same name and wraps it with a selection reset.
        /// </summary>
        public ICommand ClearTextButtonCommand { get; private set; }

        public ICommand CollapseTopButtonsCommand { get; private set; }

        public ICommand SetFilterCommand { get; private set; }

        public ICommand ResetFilterCommand { get; private set; }

        #endregion

        #endregion

        #region Methods

        /// <summary>
        /// Builds every command of the view. The first group of properties is declared outside this
        /// file, and the second group is declared above. Passing a can-execute predicate (cylinder
        /// edit mode, apply DK changes) ties the enabled state to loaded data and pending changes.
        /// Filtering binds SetFilter and ResetFilter directly instead of going through an Execute
        /// handler.
        /// </summary>
        private void InitializeCommands()
        {
            this.OnSplitterMovedCommand = new RelayCommand(this.ExecuteOnSplitterMovedCommand);
            this.ExpandLegendCommand = new RelayCommand(this.ExecuteExpandLegendCommand);
            this.CollapseExpandLegendCommand = new RelayCommand(this.ExecuteCollapseExpandLegendCommand);
            this.VerticalColumnsChangedCommand = new RelayCommand(this.ExecuteVerticalColumnsChanged);
            this.HorizontalColumnsChangedCommand = new RelayCommand(this.ExecuteHorizontalColumnsChanged);
            this.ShowSelectColumnsViewCommand = new RelayCommand(this.ExecuteShowSelectColumnsViewCommand);
            this.FlipLockchartCommand = new RelayCommand(this.ExecuteFlipLockchartCommand);
            this.ScanKeyCommand = new RelayCommand(this.ExecuteScanKeyCommand);
            this.JobListCommand = new RelayCommand(this.ExecuteJobListCommand);
            this.ShowReportCommand = new RelayCommand(this.ExecuteShowReportCommand);

            this.AutoFillAccessesCommand = new RelayCommand(this.ExecuteAutoFillAccessesCommand,null);
            this.KeyEditModeCommand = new RelayCommand(this.ExecuteKeyEditModeCommand,null);
            this.CylinderEditModeCommand = new RelayCommand(this.ExecuteCylinderEditModeCommand, this.CanExecuteCylinderEditModeCommand);
            this.OpenKeyCardCommand = new RelayCommand(this.ExecuteOpenKeyCardCommand,null);
            this.OpenCylinderCardCommand = new RelayCommand(this.ExecuteOpenCylinderCardCommand,null);
            this.ApplyDKChangesCommand = new RelayCommand(this.ExecuteApplyDKChangesCommand, this.CanExecuteApplyDKChangesCommand);
            this.OpenCloseKeyNodesCommand = new RelayCommand(this.ExecuteOpenCloseKeyNodesCommand);
            this.OpenKeyNodesCommand = new RelayCommand(this.ExecuteOpenKeyNodesCommand);
            this.CloseKeyNodesCommand = new RelayCommand(this.ExecuteCloseKeyNodesCommand);
            this.OpenCloseCylinderNodesCommand = new RelayCommand(this.ExecuteOpenCloseCylinderNodesCommand);
            this.OpenCylinderNodesCommand = new RelayCommand(this.ExecuteOpenCylinderNodesCommand);
            this.CloseCylinderNodesCommand = new RelayCommand(this.ExecuteCloseCylinderNodesCommand);
            this.FixAccessesCommand = new RelayCommand(this.ExecuteFixAccessesCommand);
            this.ClearTextButtonCommand = new RelayCommand(this.ExecuteClearTextButtonCommand);
            this.CollapseTopButtonsCommand = new RelayCommand(this.ExecuteCollapseTopButtonsCommand);
            this.SetFilterCommand = new RelayCommand(this.SetFilter);
            this.ResetFilterCommand = new RelayCommand(this.ResetFilter);
        }

        /// <summary>
        /// Runs the base clear-text command only when it can execute. For any parameter that is not
        /// a bool, it then moves both selections to the first row of their axis and raises change
        /// notifications for both lists. The selections are assigned through the fields, not the
        /// properties. An empty list keeps its previous selection.
        /// </summary>
        private void ExecuteClearTextButtonCommand(object obj)
        {
            if (base.ClearTextButtonCommand.CanExecute(obj))
            {
                base.ClearTextButtonCommand.Execute(obj);
                // A bool parameter clears the text only, without the selection reset and list
                // notifications below.
                if (!(obj is bool))
                {
                    if (verticalItems.Count > 0)
                    {
                        this.selectedVerticalItem = verticalItems[0];
                    }
                    if (horizontalItems.Count > 0)
                    {
                        this.selectedHorizontalItem = horizontalItems[0];
                    }
                    this.Changed(() => keyListItems);
                    this.Changed(() => cylinderListItems);
                }
            }
        }

        private void ExecuteFixAccessesCommand(object parameter)
        {
            // Any answer other than Yes, including closing the dialog, leaves the method before
            // anything is logged or changed.
            if (MessageDialogManager.ShowInformation_No_Yes(LanguageManager["CQFORG0050"]) != MessageDialogButtonType.Yes) { return; }
            LogManager.LogTechnical("ExecuteFixAccessesCommand");
            // Runs the FixAccesses progress task. The closing information message and the system
            // change only happen after this call has returned.
            ServiceLocator.Current.GetService<IProgressViewActions>().ShowProgressView(ViewProgressTaskIDs.FixAccesses, LanguageManager["CQFORI0050"], false, "", () =>
            {

            }, true);
            MessageDialogManager.ShowInformation(LanguageManager["CQFORI0051"]);
            // Switching the system through ISystemsActions makes the views reload with the
            // corrected accesses.
            ServiceLocator.Current.GetService<ISystemsActions>().ChangeSystem();
        }

        /// <summary>
        /// Decides between open and close by scanning the key lines. The first opened key line
        /// found stops the scan and selects closing. Example: key lines A (closed), B (opened), C
        /// (closed) give open = false, so all three are closed. An empty list or one with only
        /// closed lines leaves open = true and opens everything.
        /// </summary>
        private void ExecuteOpenCloseKeyNodesCommand(object obj)
        {
            bool open = true;
            for (int i = 0; i < keyListItems.Count; i++)
            {
                if (keyListItems[i].ID.ItemType == KeyListItemType.KeyLine)
                {
                    if (((KeyListItemKeyLineAdapter)keyListItems[i]).NodeState == ListNodeState.Opened)
                    {
                        open = false;
                        break;
                    }
                }
            }
            if (open)
            {
                // The handlers called here are async void, so this toggle returns before the node
                // states have finished changing.
                ExecuteOpenKeyNodesCommand(obj);
            }
            else
            {
                ExecuteCloseKeyNodesCommand(obj);
            }
        }

        /// <summary>
        /// Opens every key-line node in keyListItems together with the item at the same index in
        /// otherKeyListItems. The two lists must be the same length and hold a key line at each
        /// matching index, because the second item is indexed and cast without a check. All service
        /// calls are started first and awaited together. Being async void, callers cannot await it.
        /// </summary>
        private async void ExecuteOpenKeyNodesCommand(object obj)
        {
            List<Task> tasks = new List<Task>();
            for (int i = 0; i < keyListItems.Count; i++)
            {
                if (keyListItems[i].ID.ItemType == KeyListItemType.KeyLine)
                {
                    tasks.Add
                    (KeyListLockchartService.SetNodeStateKeyLine(
                            true,
                            (KeyListItemKeyLineAdapter)keyListItems[i]
                            )
                    );
                    tasks.Add
                    (KeyListLockchartService.SetNodeStateKeyLine(
                            true,
                            (KeyListItemKeyLineAdapter)otherKeyListItems[i]
                            )
                    );
                }
            }
            // ConfigureAwait(false) is harmless here because nothing runs after the await.
            await Task.WhenAll(tasks).ConfigureAwait(false);
        }

        /// <summary>
        /// Closes every key-line node in both paired key lists, using the same index pairing and
        /// cast rules as the open handler.
        /// </summary>
        private async void ExecuteCloseKeyNodesCommand(object obj)
        {
            List<Task> tasks = new List<Task>();
            for (int i = 0; i < keyListItems.Count; i++)
            {
                if (keyListItems[i].ID.ItemType == KeyListItemType.KeyLine)
                {
                    tasks.Add
                   (KeyListLockchartService.SetNodeStateKeyLine(
                           false,
                           (KeyListItemKeyLineAdapter)keyListItems[i]
                           )
                   );
                    tasks.Add
                (KeyListLockchartService.SetNodeStateKeyLine(
                        false,
                        (KeyListItemKeyLineAdapter)otherKeyListItems[i]
                        )
                );
                }
            }
            await Task.WhenAll(tasks).ConfigureAwait(false);
        }

        /// <summary>
        /// Same toggle rule as for keys, applied to cylinder groups. NodeState is read straight
        /// from the list item without a cast. Example: one opened group among many closes them all.
        /// An empty list opens (nothing).
        /// </summary>
        private void ExecuteOpenCloseCylinderNodesCommand(object obj)
        {
            bool open = true;
            for (int i = 0; i < cylinderListItems.Count; i++)
            {
                if (cylinderListItems[i].ID.ItemType == CylinderListItemType.CylinderGroup)
                {
                    if (cylinderListItems[i].NodeState == ListNodeState.Opened)
                    {
                        open = false;
                        break;
                    }
                }
            }
            if (open)
            {
                ExecuteOpenCylinderNodesCommand(obj);
            }
            else
            {
                ExecuteCloseCylinderNodesCommand(obj);
            }
        }

        /// <summary>
        /// Opens every cylinder-group node in cylinderListItems and in otherCylinderListItems at
        /// the same index. Both are cast to CylinderListItemKeyLineAdapter, so each matching index
        /// in both lists must hold that adapter type.
        /// </summary>
        private async void ExecuteOpenCylinderNodesCommand(object obj)
        {
            List<Task> tasks = new List<Task>();
            for (int i = 0; i < cylinderListItems.Count; i++)
            {
                if(cylinderListItems[i].ID.ItemType == CylinderListItemType.CylinderGroup)
                {
                    tasks.Add
                       (CylinderListLockchartService.SetNodeStateCylinderGroup(
                               true,
                               (CylinderListItemKeyLineAdapter)cylinderListItems[i]
                               )
                       );
                    tasks.Add
                       (CylinderListLockchartService.SetNodeStateCylinderGroup(
                               true,
                               (CylinderListItemKeyLineAdapter)otherCylinderListItems[i]
                               )
                       );
                }
            }
            await Task.WhenAll(tasks).ConfigureAwait(false);
        }

        /// <summary>
        /// Closes every cylinder-group node in both paired cylinder lists, with the same pairing
        /// and cast rules as the open handler.
        /// </summary>
        private async void ExecuteCloseCylinderNodesCommand(object obj)
        {
            List<Task> tasks = new List<Task>();
            for (int i = 0; i < cylinderListItems.Count; i++)
            {
                if (cylinderListItems[i].ID.ItemType == CylinderListItemType.CylinderGroup)
                {
                    tasks.Add
                       (CylinderListLockchartService.SetNodeStateCylinderGroup(
                               false,
                               (CylinderListItemKeyLineAdapter)cylinderListItems[i]
                               )
                       );
                    tasks.Add
                       (CylinderListLockchartService.SetNodeStateCylinderGroup(
                               false,
                               (CylinderListItemKeyLineAdapter)otherCylinderListItems[i]
                               )
                       );
                }
            }
            await Task.WhenAll(tasks).ConfigureAwait(false);
        }

        /// <summary>
        /// Tests the item's Type, not ID.ItemType. Five values count as closeable: CylinderGroup,
        /// CylinderGroupLocking, CylinderGroupSubGroup, CylinderGroupLockingSubGroup and
        /// CylinderGroupSkippedSubGroup. Every other value returns false.
        /// </summary>
        private bool CheckCylinderTypeIfCloseable(CylinderListItemAdapter item)
        {
            var t = item.Type;
            if (t == CylinderListItemTypeType.CylinderGroup)
            {
                return true;
            }
            if (t == CylinderListItemTypeType.CylinderGroupLocking)
            {
                return true;
            }
            if (t == CylinderListItemTypeType.CylinderGroupSubGroup)
            {
                return true;
            }
            if (t == CylinderListItemTypeType.CylinderGroupLockingSubGroup)
            {
                return true;
            }
            if (t == CylinderListItemTypeType.CylinderGroupSkippedSubGroup)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Closes a row when either paired list holds a closeable group type at that index, and
        /// then closes the items in both lists. Example: if only otherCylinderListItems[3] is a
        /// subgroup, both items at index 3 are still closed. This is wider than
        /// ExecuteCloseCylinderNodesCommand, which checks only ID.ItemType of the main list.
        /// </summary>
        private async void ExecuteCloseCylinderGroupCommand()
        {
            List<Task> tasks = new List<Task>();
            for (int i = 0; i < cylinderListItems.Count; i++)
            {
                if (CheckCylinderTypeIfCloseable(cylinderListItems[i]) || CheckCylinderTypeIfCloseable(otherCylinderListItems[i]))
                {
                    tasks.Add
                       (CylinderListLockchartService.SetNodeStateCylinderGroup(
                               false,
                               (CylinderListItemKeyLineAdapter)cylinderListItems[i]
                               )
                       );
                    tasks.Add
                       (CylinderListLockchartService.SetNodeStateCylinderGroup(
                               false,
                               (CylinderListItemKeyLineAdapter)otherCylinderListItems[i]
                               )
                       );
                }
            }
            await Task.WhenAll(tasks).ConfigureAwait(false);
        }

        /// <summary>
        /// The command is disabled in three cases: key list data is not loaded yet, the lockchart
        /// programs the dynamic key automatically, or AreThereDKChanges finds nothing to apply.
        /// </summary>
        private bool CanExecuteApplyDKChangesCommand(object state)
        {
            if (!KeyListLockchartService.DataLoaded) { return false; }
            if (ElvoTor.Context.ProgramContext.Current.Lockchart.ProgrammingDynamicKeyAutomatically) { return false; }
            if (!AreThereDKChanges()) { return false; }
            return true;
        }

        /// <summary>
        /// The handler runs between CvForm and ResetNoticeExist. The finally block guarantees
        /// ResetNoticeExist runs on each early return as well as on an exception.
        /// </summary>
        private void ExecuteApplyDKChangesCommand(object obj)
        {
            try
            {
                CvForm();
                if (!CanExecuteApplyDKChangesCommand(obj))
                {
                    return;
                }
                // With a remote licence, the handler stops with a notice in two cases: no key is
                // being edited, or the edited key has no pending Authorizations jobs in the
                // current system. So with a remote licence it only continues for an edited key
                // that has such pending jobs. Without the licence this check never stops it.
                if ((ElvoTor.Context.ProgramContext.Current.Lockchart.KeyBeingEdited == null && RemoteLicensed)
                    || (ElvoTor.Context.ProgramContext.Current.Lockchart.KeyBeingEdited != null
                        && !ServiceLocator.Current.GetService<IDynamicKeyJobsService>().AreTherePendingJobsForDynamicKey(ElvoTor.Context.ProgramContext.Current.System.CurrentSystem.ID, ElvoTor.Context.ProgramContext.Current.Lockchart.KeyBeingEdited.ID, new JobType[] { JobType.Authorizations })
                        && RemoteLicensed))
                {
                    MessageDialogManager.ShowInformation(LanguageManager["NPFORI0080"]);
                    return;
                }
                ElectronicKey key = ElvoTor.Context.ProgramContext.Current.Lockchart.KeyBeingEdited;
                // Shows the ProgramKeyHandOut progress view with the NPFORI0050 text before the
                // key's job status is examined.
                ServiceLocator.Current.GetService<IProgressViewActions>().ShowProgressView(ViewProgressTaskIDs.ProgramKeyHandOut, "", false, LanguageManager["NPFORI0050"], () =>
                {


                }, true);
                // A pending dynamic key is first saved with status None. Only after that is its
                // in-memory status set for display. Example: if key 7 is still the key being
                // edited, the database keeps None while the object sent in the message carries
                // CurrentKey.
                if (key.JobElementStatus == JobElementStatus.CurrentDynamicKeyPending)
                {
                    key.JobElementStatus = JobElementStatus.None;
                    // Saving before the status is changed back keeps CurrentKey out of the stored
                    // key.
                    ServiceLocator.Current.GetService<IElectronicKeysService>().UpdateElectronicKey(key);
                    if (ElvoTor.Context.ProgramContext.Current.Lockchart.KeyBeingEdited != null)
                    {
                        if (ElvoTor.Context.ProgramContext.Current.Lockchart.KeyBeingEdited.ID == key.ID)
                        {
                            key.JobElementStatus = JobElementStatus.CurrentKey;
                        }
                        else
                        {
                            key.JobElementStatus = JobElementStatus.None;
                        }
                    }
                    else
                    {
                        key.JobElementStatus = JobElementStatus.None;
                    }
                    // Listeners receive the same key instance whose in-memory status was just set
                    // above.
                    MessageManager.Send(new DynamicKeyJobElementStatusChangedMessage(key));
                }
                // Refreshing the lockchart runs whether or not the key was pending.
                RefreshLockchartAfterDKEditModeModifications();
            }
            finally
            {
                ResetNoticeExist();
            }
        }

        private void ExecuteOpenKeyCardCommand(object obj)
        {
            try
            {
                CvForm();
                // When flipped, keys sit on the horizontal axis, so the horizontal selection is
                // passed to ShowCardCommand. Otherwise keys are on the vertical axis.
                if (LockchartController.Flipped)
                {
                    new ShowCardCommand().Execute(this.SelectedHorizontalItem);
                }
                else
                {
                    new ShowCardCommand().Execute(this.SelectedVerticalItem);
                }
            }
            finally
            {
                ResetNoticeExist();
            }
        }

        private void ExecuteOpenCylinderCardCommand(object obj)
        {
            try
            {
                CvForm();
                // The mirror of the key card: when flipped, cylinders sit on the vertical axis.
                if (LockchartController.Flipped)
                {
                    new ShowCardCommand().Execute(this.SelectedVerticalItem);
                }
                else
                {
                    new ShowCardCommand().Execute(this.SelectedHorizontalItem);
                }
            }
            finally
            {
                ResetNoticeExist();
            }
        }

        private void ExecuteKeyEditModeCommand(object obj)
        {
            MessageDialogManager.ShowDemo(LanguageManager["APPDEM0013"]);
            // Calls the cylinder handler directly, so CanExecuteCylinderEditModeCommand is not
            // consulted on this path.
            ExecuteCylinderEditModeCommand(obj);
        }

        private bool CanExecuteCylinderEditModeCommand(object state)
        {
            if (!CylinderListLockchartService.DataLoaded) { return false; }
            return true;
        }

        private void ExecuteCylinderEditModeCommand(object obj)
        {
            // Sets the program-wide edit mode and the view model flag together, so the context and
            // the view agree.
            ElvoTor.Context.ProgramContext.Current.Lockchart.LockchartEditMode = LockchartEditMode.Cylinders;
            this.EditModeCylinders = true;
        }

        private void ExecuteScanKeyCommand(object obj)
        {
            // Without a key being edited there is nothing to scan, and the command does nothing.
            if (ElvoTor.Context.ProgramContext.Current.Lockchart.KeyBeingEdited == null) { return; }
            ExecuteScanKeyCommand(null, ElvoTor.Context.ProgramContext.Current.Lockchart.KeyBeingEdited);
        }

        /// <summary>
        /// Reads a key from the local programming device and checks it against the current system.
        /// Success ends with a KeyScannedLockchartMessage. The loop repeats the whole device setup
        /// on Retry and returns false on any other dialog answer. It also returns false if the
        /// communication setup fails or the authenticated C-key is not inserted in the system key
        /// port. After a key identity is read, four checks follow in order, and the first failure
        /// shows its own message and returns false: company code against the configured AACode, MKS
        /// against the current system number, FCode must be DynamicKey, and the key must exist in
        /// the current system by Group and UID.
        /// </summary>
        private bool ExecuteScanKeyIntoTable()
        {
            ILocalPDActions localMKActions = ServiceLocator.Current.GetService<ILocalPDActions>();
            CLIQAPIElementIdentity keyIdentity;
            while (true)
            {
                // Setup runs again on each retry, so a device reconnected between attempts is
                // picked up.
                if (!localMKActions.SetupLocalPDComunication(false)) { return false; }
                if (!CLIQAPIActions.CheckIfCKeyInserted(CLIQAPIPDPort.SystemKey, ElvoTor.Context.ProgramContext.Current.Authentication.AuthenticatedCKey)) { return false; }
                keyIdentity = CLIQAPIActions.GetElementIdentity(CLIQAPIPDPort.Key);
                if (keyIdentity != null)
                {
                    break;
                }
                // A null identity means no key could be read from the Key port. Only Retry loops
                // again.
                MessageDialogButtonType mdb = MessageDialogManager.ShowInformation_Cancel_Retry(LanguageManager["CQFORI0475"]);
                if (mdb != MessageDialogButtonType.Retry)
                {
                    return false;
                }
            }
            IConfigurationService cfgServ = ServiceLocator.Current.GetService<IConfigurationService>();
            // Compared against Configuration.AACode.Value, so the configured AACode has to be
            // present whenever a key has been read.
            if (keyIdentity.AACompany != cfgServ.Configuration.AACode.Value)
            {
                MessageDialogManager.ShowInformation(LanguageManager["CQFORI0490"]);
                return false;
            }
            if (keyIdentity.MKS != ElvoTor.Context.ProgramContext.Current.System.CurrentSystem.SystemNumber)
            {
                MessageDialogManager.ShowInformation(LanguageManager["CQFORI0500"]);
                return false;
            }
            if (keyIdentity.FCode != CLIQAPIFCode.DynamicKey)
            {
                MessageDialogManager.ShowInformation(LanguageManager["CQFORI0505"]);
                return false;
            }
            // Looks the key up within the current system only, so a key with the same Group and
            // UID from another system is not found.
            ElectronicKey key = ServiceLocator.Current.GetService<IElectronicKeysService>().GetElectronicKeyByCLIQOIdentity(ElvoTor.Context.ProgramContext.Current.System.CurrentSystem.ID, keyIdentity.Group, keyIdentity.UID);
            if (key == null)
            {
                MessageDialogManager.ShowInformation(LanguageManager["CQFORI0495"]);
                return false;
            }
            // The message is handed to MessageManager.Process, not Send, before the method returns
            // true.
            MessageManager.Process(new KeyScannedLockchartMessage(key));
            return true;
        }

        #endregion
    }
}
