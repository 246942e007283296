/*
 * Backs the lockchart screen's bindable state and its life-cycle hooks. It covers the chart
 * controller, zoom, the mutually exclusive key and cylinder edit modes, job-list and print rights,
 * selection texts and the key/cylinder filter choices. Wiring a non-null LockchartController runs
 * a one-time setup that loads the lists and hands them to the two search contexts. Activated
 * re-runs the loading on every visit and works out the low-resolution layout from the main
 * window's width. The search hooks rebuild the cylinder source list from the user's list
 * configuration and clear or reset it around a search.
 */
using ElvoTor.Actions.Demos;
using ElvoTor.Actions.Interfaces;
using ElvoTor.Commands;
using ElvoTor.Commands.Home;
using ElvoTor.Commands.Interfaces;
using ElvoTor.Commands.KeyCardReader;
using ElvoTor.Context;
using ElvoTor.Controllers;
using ElvoTor.Controllers.Interfaces;
using ElvoTor.CustomControls.Arguments.Lockchart;
using ElvoTor.CustomControls.Interfaces;
using ElvoTor.DataModel;
using ElvoTor.DataModel.Interfaces;
using ElvoTor.DataModel.Lists.CylinderList;
using ElvoTor.DataModel.Lists.KeyList;
using ElvoTor.Dialog;
using ElvoTor.Dialog.Content;
using ElvoTor.Language;
using ElvoTor.LowLevelComm.Arguments;
using ElvoTor.LowLevelComm.Structs;
using ElvoTor.Parameters;
using ElvoTor.Parameters.ContextMenu;
using ElvoTor.Parameters.Lockchart;
using ElvoTor.Repositories.Interfaces;
using ElvoTor.Services;
using ElvoTor.Services.EventAggregator;
using ElvoTor.Services.Interfaces;
using ElvoTor.Themes.Utils;
using ElvoTor.Types;
using ElvoTor.Types.Cylinders;
using ElvoTor.Types.General;
using ElvoTor.Types.Jobs;
using ElvoTor.Types.Keys;
using ElvoTor.Types.Lockchart;
using ElvoTor.Types.UserRights;
using ElvoTor.Utils;
using ElvoTor.Utils.Adapters;
using ElvoTor.Utils.Cylinders;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.Extensions;
using ElvoTor.Utils.FileDialog;
using ElvoTor.Utils.Generators;
using ElvoTor.Utils.Jobs;
using ElvoTor.Utils.Keys;
using ElvoTor.Utils.Search;
using ElvoTor.Utils.Workflow;
using ElvoTor.ViewModels.Bases;
using ElvoTor.ViewModels.Dialogs;
using ElvoTor.ViewModels.Dialogs.Collections;
using ElvoTor.ViewModels.Dialogs.CommunicationDevices;
using ElvoTor.ViewModels.Dialogs.KeyCardReader;
using ElvoTor.ViewModels.Dialogs.Save;
using ElvoTor.Views;
using ElvoTor.Views.Dialogs.Collections;
using ElvoTor.Views.Dialogs.CommunicationDevices;
using ElvoTor.Views.Dialogs.KeyCardReader;
using ElvoTor.Views.Dialogs.Save;
using ElvoTor.Views.General;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Xml.Serialization;
using Telerik.Reporting;
using Telerik.Windows.Controls;
using static ElvoTor.Utils.Keys.LockchartUtils;

namespace ElvoTor.ViewModels.Fragments.Lockchart
{
    public partial class ViewModelFragmentLockchart : ViewModelSearchableLockchart<KeyListItemAdapter, CylinderListItemAdapter>
    {
        #region Lockchart control

        /// <summary>
        /// Setting a non-null controller starts the one-time initialization. Setting null only
        /// clears the field and does not reset the guard flag, so a later non-null controller is
        /// stored without being initialized again.
        /// </summary>
        public ElvoTor.CustomControls.Interfaces.ILockchartController LockchartController
        {
            get { return this.lockchartController; }
            set
            {
                this.lockchartController = value;

                if (value != null)
                {
                    // The flag is set before the work starts, so a repeated assignment during or
                    // after setup skips the whole block.
                    if (!this.isLockchartControlInitialized)
                    {
                        this.isLockchartControlInitialized = true;

                        // The control is initialized before any data is loaded. The key and
                        // cylinder lists and the filter lists are then built, because the flipped
                        // state and the search contexts below depend on them.
                        this.InitializeLockchartControl();

                        this.LoadKeyAndCylinderListData(false);
                        this.LoadJobListDataAsync();

                        this.CreateFilterLists();

                        this.LockchartController.SetInitialFlippedState(this.UserConfigurationService.UserConfiguration.Lockchart.Flipped);

                        // Each search context gets its own source: context 1 searches keys and
                        // context 2 searches cylinders, matching the OnSearchDone and
                        // OnResetSearch overloads further down.
                        this.SearchContext1.SetSourceData(this.keyListItems);
                        this.SearchContext2.SetSourceData(this.cylinderListItems);

                        // Reading cylinder data out of the programming device happens at most once
                        // per instance, guarded by its own flag.
                        if (!this.isCylinderReadOutOfProgrammingDevice)
                        {
                            this.ReadCylinderOutOfProgrammingDeviceDataHMI();
                            this.isCylinderReadOutOfProgrammingDevice = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Setting the same value returns early, so the min/max handling is not rerun for nothing.
        /// </summary>
        public double ZoomValue
        {
            get { return zoomValue; }
            set
            {
                if (zoomValue == value)
                {
                    return;
                }

                zoomValue = value;
                // The new zoom is stored first so the min/max method works on it. Only ZoomTxt is
                // notified here; any notification for ZoomValue itself must come from elsewhere.
                ZoomMinMaxInternalMethod();
                Changed(nameof(ZoomTxt));
            }
        }

        /// <summary>
        /// Cylinder edit mode and key edit mode are kept mutually exclusive: turning one on forces
        /// the other off.
        /// </summary>
        public bool EditModeCylinders
        {
            get
            {
                return editModeCylinders;
            }
            set
            {
                if (value != editModeCylinders)
                {
                    // Reset tootip in case of change
                    if (value == true)
                    {
                        // Turning cylinder editing on sets the tooltip, then clears key editing.
                        // The nested setter takes its false path, so it does not recurse back
                        // here. Last, it switches the shared lockchart edit mode to Cylinders.
                        this.AutofillToolTip = this.LanguageManager[LockChartLanguage.EditModeCylindersToolTip] + LineBreak + this.LanguageManager[LockChartLanguage.ShowEditableElementsToolTip];
                        //Remove editing in the other list to avoid programming errors
                        EditModeKeys = false;
                        //Enable editing in this list
                        ProgramContext.Current.Lockchart.LockchartEditMode = LockchartEditMode.Cylinders;
                    }
                   
                    // Turning editing off only clears this flag. The shared LockchartEditMode
                    // keeps whatever value it had.
                    editModeCylinders = value;

                    // Both edit-mode properties are notified because the other one may have been
                    // switched off in the same call. The DK-apply visibilities are notified
                    // because they depend on the edit state.
                    Changed(nameof(EditModeCylinders));
                    Changed(nameof(ApplyDKChangesVisible));
                    Changed(nameof(ApplyDKChangesVisible2));
                    Changed(nameof(EditModeKeys));
                }
            }
        }

        /// <summary>
        /// Mirror of EditModeCylinders for keys. Turning it on sets LockchartEditMode to
        /// DynamicKeys and switches cylinder editing off.
        /// </summary>
        public bool EditModeKeys
        {
            get
            {
                return editModeKeys;
            }
            set
            {
                if (value != editModeKeys)
                {
                    // Reset tootip in case of change
                    if (value == true)
                    {
                        this.AutofillToolTip = this.LanguageManager[LockChartLanguage.EditModeKeysToolTip] + LineBreak + this.LanguageManager[LockChartLanguage.ShowEditableElementsToolTip];
                        //Remove editing in the other list to avoid programming errors
                        EditModeCylinders = false;
                        //Enable editing in this list
                        ProgramContext.Current.Lockchart.LockchartEditMode = LockchartEditMode.DynamicKeys;
                    }

                    editModeKeys = value;

                    Changed(nameof(EditModeKeys));
                    Changed(nameof(ApplyDKChangesVisible));
                    Changed(nameof(ApplyDKChangesVisible2));
                    Changed(nameof(EditModeCylinders));
                }
            }
        }

        /// <summary>
        /// The setter notifies on every assignment, even when the text is unchanged.
        /// </summary>
        public string AutofillToolTip
        {
            get { return autofillToolTip; }
            set
            {
                autofillToolTip = value;
                Changed(nameof(AutofillToolTip));
            }
        }

        /// <summary>
        /// ApplyDKChangesVisible and ApplyDKChangesVisible2 split on IsLowResolution, so at most
        /// one of them can be true. This one is for the normal layout and the other for the
        /// low-resolution layout, and both then defer to the same shared logic.
        /// </summary>
        public bool ApplyDKChangesVisible
        {
            get
            {
                if (IsLowResolution == true)
                {
                    return false;
                }

                return ApplyDKChangesVisibleLogic();
            }
        }

        public bool ApplyDKChangesVisible2
        {
            get
            {
                if (IsLowResolution == false)
                {
                    return false;
                }

                return ApplyDKChangesVisibleLogic();
            }
        }

        /// <summary>
        /// Plain stored flag; the setter raises no change notification.
        /// </summary>
        public bool BlinkingEditMode
        {
            get { return blinkingEditMode; }
            set
            {
                blinkingEditMode = value;
            }
        }

        /// <summary>
        /// The setter raises no change notification, so Activated raises TabsVisible and the
        /// DK-apply visibilities itself after assigning it.
        /// </summary>
        public bool IsLowResolution
        {
            get { return isLowResolution; }
            set
            {
                isLowResolution = value;
            }
        }


        #endregion

        #region Key Reader

        /// <summary>
        /// The detector is created lazily on first read and the same instance is reused afterwards.
        /// </summary>
        public KeyDetector KeyDetector
        {
            get
            {
                if (this.keyDetector == null)
                    this.keyDetector = new KeyDetector();
                return this.keyDetector;
            }
        }

        #endregion

        #region Job List
        /// <summary>
        /// Read-only program mode disables the job list before the user-rights check is consulted.
        /// The value is recomputed on every read.
        /// </summary>
        public bool JobListEnabled
        {
            get
            {
                if (ProgramContext.Current.IsReadOnlyMode)
                {
                    return false;
                }

                return ServiceLocator.Current.GetService<IUserRightsActions>().CheckViewUserRight(UserRightItemType.JobList, false);
            }
        }

        /// <summary>
        /// Depends only on the PrintLockChart view right; unlike the job list, read-only mode is
        /// not checked here.
        /// </summary>
        public bool PrintLockchartEnabled
        {
            get
            {
                return ServiceLocator.Current.GetService<IUserRightsActions>().CheckViewUserRight(UserRightItemType.PrintLockChart, false);
            }
        }
        /// <summary>
        /// Read-only views of backing fields that are filled elsewhere in the class; no
        /// notification is raised from here.
        /// </summary>
        public string JobListElecKeyText
        {
            get
            {
                return this.jobListElecKeyText;
            }
        }

        public string JobListCylinderText
        {
            get
            {
                return this.jobListCylinderText;
            }
        }

        public bool JobListElecKeyVisible
        {
            get
            {
                return this.jobListElecKeyVisible;
            }
        }

        public bool JobListCylinderVisible
        {
            get
            {
                return this.jobListCylinderVisible;
            }
        }
        #endregion

        #region Selection tool

        /// <summary>
        /// Unlike the neighbouring selection texts, this setter raises no change notification.
        /// </summary>
        public string SelectedKeyText
        {
            get { return this.selectedKeyText; }
            set { this.selectedKeyText = value; }
        }

        public string SelectedKeyHolderText
        {
            get { return this.selectedKeyHolderText; }
            set
            {
                this.selectedKeyHolderText = value;
                Changed(nameof(SelectedKeyHolderText));
            }
        }

        public string SelectedCylinderText
        {
            get { return this.selectedCylinderText; }
            set
            {
                this.selectedCylinderText = value;
                Changed(nameof(SelectedCylinderText));
            }
        }

        public bool TopButtonsVisible
        {
            get
            {
                return topButtonsVisible;
            }
            set
            {
                topButtonsVisible = value;
                Changed(nameof(TopButtonsVisible));
            }
        }

        #endregion

        #region Filtering

        /// <summary>
        /// The returned collection is the backing instance itself, so changes made to it are seen
        /// by bound controls.
        /// </summary>
        public ObservableCollection<SelectionKeyCylinderType> FilterTarget
        {
            get
            {
                return filterTarget;
            }
        }

        /// <summary>
        /// Choosing a target also resets the state and structure filters to defaults taken from the
        /// user's list configuration. The configuration is read anew on every set.
        /// </summary>
        public SelectionKeyCylinderType SelectedFilterTarget
        {
            get { return this.selectedFilterTarget; }
            set
            {
                this.selectedFilterTarget = value;
                Changed(nameof(SelectedFilterTarget));
                // Check configuration values
                int lockchartSettingShowStates = ServiceLocator.Current.GetService<IUserConfigurationService>().UserConfiguration.Lists.LockchartShowStates;
                // LockchartShowStructure codes map like this. For keys, 1, 2 and 7 give physical
                // and 3, 5 and 8 give electronic. For cylinders, 4, 5 and 7 give physical and 2, 6
                // and 8 give electronic. Anything else keeps BRISANIAStructure. For example, 5
                // gives electronic keys and physical cylinders.
                int lockchartSettingShowStructure = ServiceLocator.Current.GetService<IUserConfigurationService>().UserConfiguration.Lists.LockchartShowStructure;

                // Default
                this.SelectedFilterStates = SelectionKeyCylinderStates.AllElements;
                // The defaults are applied first and the checks below only override them. Each
                // assignment raises its own notification, so a bound view can briefly see the
                // default before the override. For example, target Cylinder with states 2 and
                // structure 5 ends as ActiveElements and PhysicalElements.
                this.SelectedFilterStructure = SelectionStructure.BRISANIAStructure;

                // Default filtering if no information for key:
                if (this.selectedFilterTarget == SelectionKeyCylinderType.Key)
                {
                    // For keys, states setting 1 or 3 narrows the list to active elements. For
                    // cylinders, the next block uses 2 or 3, so 3 makes both lists active-only.
                    if (lockchartSettingShowStates == 1 || lockchartSettingShowStates == 3)
                    {
                        this.SelectedFilterStates = SelectionKeyCylinderStates.ActiveElements;
                    }
                }

                // Default filtering if no information for cylinder:
                if (this.selectedFilterTarget == SelectionKeyCylinderType.Cylinder)
                {
                    if (lockchartSettingShowStates == 2 || lockchartSettingShowStates == 3)
                    {
                        this.SelectedFilterStates = SelectionKeyCylinderStates.ActiveElements;
                    }
                }

                // Default filtering if no information for key:
                if (this.selectedFilterTarget == SelectionKeyCylinderType.Key)
                {
                    // The structure checks for one target use disjoint code sets, so at most one
                    // override applies per target.
                    if (lockchartSettingShowStructure == 1 || lockchartSettingShowStructure == 2 || lockchartSettingShowStructure == 7)
                    {
                        this.SelectedFilterStructure = SelectionStructure.PhysicalElements;
                    }
                }

                // Default filtering if no information for key:
                if (this.selectedFilterTarget == SelectionKeyCylinderType.Key)
                {
                    if (lockchartSettingShowStructure == 3 || lockchartSettingShowStructure == 5 || lockchartSettingShowStructure == 8)
                    {
                        this.SelectedFilterStructure = SelectionStructure.ElectronicElements;
                    }
                }

                // Default filtering if no information for cylinder:
                if (this.selectedFilterTarget == SelectionKeyCylinderType.Cylinder)
                {
                    if (lockchartSettingShowStructure == 4 || lockchartSettingShowStructure == 5 || lockchartSettingShowStructure == 7)
                    {
                        this.SelectedFilterStructure = SelectionStructure.PhysicalElements;
                    }
                }

                // Default filtering if no information for cylinder:
                if (this.selectedFilterTarget == SelectionKeyCylinderType.Cylinder)
                {
                    if (lockchartSettingShowStructure == 2 || lockchartSettingShowStructure == 6 || lockchartSettingShowStructure == 8)
                    {
                        this.SelectedFilterStructure = SelectionStructure.ElectronicElements;
                    }
                }

            }
        }

        /// <summary>
        /// Backing collection returned by reference, as with FilterTarget.
        /// </summary>
        public ObservableCollection<SelectionKeyCylinderStates> FilterStates
        {
            get
            {
                return filterStates;
            }
        }

        public SelectionKeyCylinderStates SelectedFilterStates
        {
            get { return this.selectedFilterStates; }
            set
            {
                this.selectedFilterStates = value;
                Changed(nameof(SelectedFilterStates));
            }
        }

        public ObservableCollection<SelectionStructure> FilterStructure
        {
            get
            {
                return filterStructure;
            }
        }

        public SelectionStructure SelectedFilterStructure
        {
            get { return this.selectedFilterStructure; }
            set
            {
                this.selectedFilterStructure = value;
                Changed(nameof(SelectedFilterStructure));
            }
        }
        #endregion

        /// <summary>
        /// Runs on each entry to the screen. It refreshes key-detector status, restores the list
        /// parameters and reloads the key, cylinder and job data. It also replays a pending
        /// context-menu request and recomputes the low-resolution layout.
        /// </summary>
        public override void Activated()
        {
            c80a146534ffb4632022c4cff9d492a1d = false;
            // Runs a detection each time the screen is activated and stores only its status.
            keyDetectorStatus = KeyDetector.Detect().Status;

            // Reset parameters when coming from events like "going to system settings".


            ParameterManager.AddParameter(new LockchartKeyListParameter());
            // Fresh key and cylinder list parameters replace whatever state was left by another
            // screen, such as system settings.
            ParameterManager.AddParameter(new LockchartCylinderListParameter());

            Changed(nameof(ApplyDKChangesVisible));

            // Load key and cylinder list.
            LoadKeyAndCylinderListData();

            // Load joblist data.
            LoadJobListData();

            // Check configurations
            if (ParameterManager.ExistsParameter<ShowContextMenuParameter>())
            {
                // The parameter is read, added back to the manager, and then the context card is
                // shown for its element.
                ShowContextMenuParameter p = ParameterManager.GetParameter<ShowContextMenuParameter>();
                ParameterManager.AddParameter(p);
                new ShowContextCardCommand().Execute(p.Element);
            }

            // Init system atributes management
            if (Application.Current.Windows[0] != null)
            {
                if (Application.Current.Windows[0] is ElvoTor.Views.General.ViewMain)
                {
                    // The width break point is MinResolution plus 375 by default. French (Canada)
                    // uses plus 620, Japanese plus 450, Spanish and Italian plus 575, and Arabic
                    // plus 520. The language IDs are distinct, so at most one override applies.
                    int minBreakPoint = MainButtonsMinWidth.MinResolution + 375;
                    
                    if (LanguageManager.IDLanguage == "fr-CA")
                    {
                        minBreakPoint = MainButtonsMinWidth.MinResolution + 620;
                    }

                    if (LanguageManager.IDLanguage == "ja")
                    {
                        minBreakPoint = MainButtonsMinWidth.MinResolution + 450;
                    }
                    

                    if (LanguageManager.IDLanguage == "es" || LanguageManager.IDLanguage == "it")
                    {
                        minBreakPoint = MainButtonsMinWidth.MinResolution + 575;
                    }

                    if (LanguageManager.IDLanguage == "ar")
                    {
                        minBreakPoint = MainButtonsMinWidth.MinResolution + 520;
                    }
                    
                    // A main window narrower than the break point switches the shared UI state to
                    // low resolution. For example, an Italian UI whose window is 574 pixels wider
                    // than MinResolution is low resolution, while one 575 wider is not.
                    if (Application.Current.Windows[0].RenderSize.Width < minBreakPoint)
                    {
                        ProgramContext.Current.UI.IsLowResolution = true;
                    }
                    else
                    {
                        ProgramContext.Current.UI.IsLowResolution = false;
                    }

                    // The shared flag is copied locally and the layout-dependent properties are
                    // notified, because the IsLowResolution setter itself notifies nothing.
                    IsLowResolution = ProgramContext.Current.UI.IsLowResolution;
                    Changed(nameof(TabsVisible));
                    Changed(nameof(ApplyDKChangesVisible));
                    Changed(nameof(ApplyDKChangesVisible2));

                }
            }

            // This also runs when the first window is not the main view, so the local flag still
            // follows the shared UI state.
            IsLowResolution = ProgramContext.Current.UI.IsLowResolution;
            Changed(nameof(TabsVisible));
        }


        /// <summary>
        /// Leaving the screen is refused while dynamic keys are being programmed automatically. The
        /// message depends on whether the program is closing or only switching screens.
        /// </summary>
        public override bool TransitionAllowed()
        {
            if (ProgramContext.Current.Lockchart.ProgrammingDynamicKeyAutomatically)
            {
                if (ClosingProgram)
                {
                    this.MessageDialogManager.ShowInformation(LanguageManager[LockChartLanguage.InformationProgrammingDKAutoClosing]);
                }
                else
                {
                    this.MessageDialogManager.ShowInformation(LanguageManager[LockChartLanguage.InformationProgrammingDKAutoSwitch]);
                }

                return false;
            }

            if (this.ParameterManager.ExistsParameter<LockchartKeyListParameter>())
            {
                LockchartKeyListParameter llp = this.ParameterManager.GetParameter<LockchartKeyListParameter>();
            }
            if (this.ParameterManager.ExistsParameter<LockchartCylinderListParameter>())
            {
                LockchartCylinderListParameter lcp = this.ParameterManager.GetParameter<LockchartCylinderListParameter>();
            }

            // Selections are cleared only when the transition is allowed.
            this.ResetSelections();

            return true;
        }

        /// <summary>
        /// Both search-done overloads forward the filtered rows to the key or cylinder handler by
        /// adapter type.
        /// </summary>
        public override void OnSearchDone(SearchDoneEventArgs<CylinderListItemAdapter> e)
        {
            this.CylinderSearchDone(e.FilteredData);
        }

        public override void OnSearchDone(SearchDoneEventArgs<KeyListItemAdapter> e)
        {
            this.KeySearchDone(e.FilteredData);
        }

        /// <summary>
        /// Clearing the key search marks the state as after-clearing and moves the selection index
        /// back to the first row. It puts the key list back into normal data mode, refreshes the
        /// result, and hands the full key list to the search context again.
        /// </summary>
        public override void OnResetSearch(ResetSearchEventArgs<KeyListItemAdapter> e)
        {
            isAfterClearing = true;

            keyIndexToSelect = 0;
            this.KeyListLockchartService.SetDataMode(this.keyListItems, KeyListDataMode.Normal);

            // In 2.8.0 we decided to not clear selections

            this.KeySearchDone(true);
            this.SearchContext1.SetSourceData(this.keyListItems);
        }

        /// <summary>
        /// Same reset for cylinders, without a data-mode change.
        /// </summary>
        public override void OnResetSearch(ResetSearchEventArgs<CylinderListItemAdapter> e)
        {
            isCylinderAfterClearing = true;

            this.cylinderIndexToSelect = 0;

            // In 2.8.0 we decided to not clear selections

            this.CylinderSearchDone(true);
            this.SearchContext2.SetSourceData(this.cylinderListItems);
        }

        /// <summary>
        /// Builds the cylinder source for a search. The filters are worked out from configuration,
        /// independent of the current SelectedFilter* values, using the same cylinder codes as the
        /// SelectedFilterTarget setter.
        /// </summary>
        public override void OnBeforeSearch(BeforeSearchEventArgs<CylinderListItemAdapter> e)
        {
            ObservableCollection<CylinderListItemAdapter> cl = new ObservableCollection<CylinderListItemAdapter>();

            ObservableCollection<Cylinder> cylinders = CylindersService.GetCylindersBySystem(ProgramContext.Current.System.CurrentSystem.ID);

            ObservableCollection<CylinderListItemAdapter> oc = new ObservableCollection<CylinderListItemAdapter>();

            List<CylinderListItemAdapter> sorted = new List<CylinderListItemAdapter>();

            // The defaults are AllElements and BRISANIAStructure. Cylinder states 2 or 3 make the
            // list active-only. Structure 4, 5 or 7 selects physical and 2, 6 or 8 selects
            // electronic; the sets are disjoint.
            SelectionKeyCylinderStates SelectedFilterStatesAux = SelectionKeyCylinderStates.AllElements;
            SelectionStructure SelectedFilterStructureAux = SelectionStructure.BRISANIAStructure;
            int lockchartSettingShowStatesAux = ServiceLocator.Current.GetService<IUserConfigurationService>().UserConfiguration.Lists.LockchartShowStates;
            int lockchartSettingShowStructureAux = ServiceLocator.Current.GetService<IUserConfigurationService>().UserConfiguration.Lists.LockchartShowStructure;

            if (lockchartSettingShowStatesAux == 2 || lockchartSettingShowStatesAux == 3)
            {
                SelectedFilterStatesAux = SelectionKeyCylinderStates.ActiveElements;
            }

            if (lockchartSettingShowStructureAux == 4 || lockchartSettingShowStructureAux == 5 || lockchartSettingShowStructureAux == 7)
            {
                SelectedFilterStructureAux = SelectionStructure.PhysicalElements;
            }

            if (lockchartSettingShowStructureAux == 2 || lockchartSettingShowStructureAux == 6 || lockchartSettingShowStructureAux == 8)
            {
                SelectedFilterStructureAux = SelectionStructure.ElectronicElements;
            }


            // Only ungrouped cylinders (group ID 0) are filtered in this first pass; grouped ones
            // are added after their group row further down.
            int count = cylinders.Count;
            for (int i = 0; i < count; i++)
            {
                if (cylinders[i].IDCylinderGroup == 0)
                {
                    CylinderListItemCylinderAdapter cylinder = new CylinderListItemCylinderAdapter(cylinders[i]);
                    // Active-only keeps InStock and Installed cylinders, then applies the
                    // electronic check when required. Any other status is skipped.
                    if (SelectedFilterStatesAux == SelectionKeyCylinderStates.ActiveElements)
                    {
                        if (cylinder.Status == CylinderStatus.InStock || cylinder.Status == CylinderStatus.Installed)
                        {
                            // PhysicalElements applies no check of its own in this filter, so it
                            // behaves like BRISANIAStructure for cylinders apart from how groups
                            // are handled.
                            if (SelectedFilterStructureAux == SelectionStructure.ElectronicElements)
                            {
                                if (new CylinderUtils().IsElectronic(cylinder.UnderlyingCylinder))
                                {
                                    oc.Add(cylinder);
                                }
                            }
                            else
                            {
                                oc.Add(cylinder);
                            }
                        }
                        else
                        {
                            continue;
                        }
                    }
                    else
                    {
                        if (SelectedFilterStructureAux == SelectionStructure.ElectronicElements)
                        {
                            if (new CylinderUtils().IsElectronic(cylinder.UnderlyingCylinder))
                            {
                                oc.Add(cylinder);
                            }
                        }
                        else
                        {
                            oc.Add(cylinder);
                        }
                    }
                }
            }

            // All groups of the current system are added unfiltered; whether their rows are kept
            // is decided after sorting.
            ObservableCollection<CylinderGroup> cylinderGroups = CylinderGroupsService.GetCylinderGroupsBySystem(ProgramContext.Current.System.CurrentSystem.ID);

            int groupCount = cylinderGroups.Count;
            for (int i = 0; i < groupCount; i++)
            {
                CylinderListItemCylinderGroupAdapter group = new CylinderListItemCylinderGroupAdapter(cylinderGroups[i]);
                oc.Add(group);
            }

            // Ungrouped cylinders and group rows are sorted together by the string from
            // NameOrCLIQID.ToHexString(). A group's members are then inserted straight after its
            // position, in the order the service returns them.
            sorted = oc.OrderBy(x => x.NameOrCLIQID.ToHexString()).ToList();
            for (int i = 0; i < sorted.Count; i++)
            {
                if (sorted[i].ID.ItemType != CylinderListItemType.CylinderGroup)
                {
                    cl.Add(sorted[i]);
                }
                else
                {
                    // Group rows appear only in BRISANIAStructure mode. In the other modes the
                    // group row is dropped, but its filtered members are still listed in its
                    // place.
                    if (SelectedFilterStructureAux == SelectionStructure.BRISANIAStructure)
                    {
                        cl.Add(sorted[i]);
                    }
                }

                // Grouped members pass the same state and electronic checks as ungrouped
                // cylinders. For example, with states 3 and structure 8 only active electronic
                // members appear, and the group row itself is omitted.
                if (sorted[i].ID.ItemType == CylinderListItemType.CylinderGroup)
                {
                    CylinderListItemCylinderGroupAdapter group = (CylinderListItemCylinderGroupAdapter)sorted[i];
                    ObservableCollection<Cylinder> cylindersFromGroup = CylindersService.GetCylindersByCylinderGroup(group.UnderlyingCylinderGroup);

                    for (int j = 0; j < cylindersFromGroup.Count; j++)
                    {
                        CylinderListItemCylinderGroupedAdapter cylinder = new CylinderListItemCylinderGroupedAdapter(cylindersFromGroup[j]);
                        if (SelectedFilterStatesAux == SelectionKeyCylinderStates.ActiveElements)
                        {
                            if (cylindersFromGroup[j].Status == CylinderStatus.InStock || cylindersFromGroup[j].Status == CylinderStatus.Installed)
                            {
                                if (SelectedFilterStructureAux == SelectionStructure.ElectronicElements)
                                {
                                    if (new CylinderUtils().IsElectronic(cylinder.UnderlyingCylinder))
                                    {
                                        cl.Add(cylinder);
                                    }
                                }
                                else
                                {
                                    cl.Add(cylinder);
                                }
                            }
                        }
                        else
                        {
                            if (SelectedFilterStructureAux == SelectionStructure.ElectronicElements)
                            {
                                if (new CylinderUtils().IsElectronic(cylinder.UnderlyingCylinder))
                                {
                                    cl.Add(cylinder);
                                }
                            }
                            else
                            {
                                cl.Add(cylinder);
                            }
                        }
                    }
                }
            }

            // The rebuilt list is kept in the field even when it is not used as the source below.
            this.cylinderDataListSelectedItems = cl;

            // A searchDone is launched after the reset, so we need to evaluate if the search is reset or not
            this.isCylinderSearchDataEmpty = e.IsEmpty;

            // The built list is used as search source only for a real, non-empty search outside a
            // reset. After clearing, or when the search input is empty, the source is set to null.
            if (!this.isCylinderAfterClearing && !this.isCylinderSearchDataEmpty)
            {
                e.SourceData = this.cylinderDataListSelectedItems;
            }

            if (this.isCylinderAfterClearing || this.isCylinderSearchDataEmpty)
            {
                e.SourceData = null;
            }
        }
    }
}
