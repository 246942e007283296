/*
 * Drives the cylinder list screen. It loads the cylinders and cylinder groups of the current
 * system into one flat list, with each group's cylinders placed under its group row, and keeps
 * that list in step with searches, moves, deletions and app-wide messages. DeferredConstructor has
 * to run before the rest of the class is used: it builds the commands, reads the saved show-all
 * option, starts the first background load and subscribes the message handlers that Dispose later
 * removes. A search runs through OnBeforeSearch, which rebuilds the full list into
 * cylinderListTemp, and then OnSearchDone, which puts back the parent group of every matched
 * grouped cylinder. Services are fetched from the ServiceLocator on first use and kept in fields.
 */
using static ElvoTor.Managers.Languages.LanguageManager;
using ElvoTor.Utils.DependencyInjection;
using System;

using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using ElvoTor.ViewModels.Bases;
using ElvoTor.Managers;
using ElvoTor.Context;
using System.Windows.Threading;
using ElvoTor.UIModel.Columns;
using ElvoTor.Managers.MessageDialogs.Types;
using ElvoTor.Utils.Limits;
using ElvoTor.Types.Cylinders;
using ElvoTor.Types.Fragments;
using ElvoTor.Types.Login;
using ElvoTor.Types.Lists;
using System.IO.Compression;
using ElvoTor.Utils;
using ElvoTor.Types.UI;
using ElvoTor.Themes;
using ElvoTor.Utils.Search;
using ElvoTor.DataModel;
using ElvoTor.Managers.MessageDialogs;
using ElvoTor.Services.Interfaces;
using ElvoTor.Utils.Commands;
using ElvoTor.Managers.Parameters;
using ElvoTor.Actions.Interfaces;
using ElvoTor.DataModel.Lists.CylinderList;
using ElvoTor.DataModel.Lists;
using ElvoTor.Managers.License.Interfaces;
using ElvoTor.Messages.Cylinders;
using ElvoTor.Messages;
using ElvoTor.Messages.List;
using ElvoTor.Messages.Lockchart;
using ElvoTor.Messages.Configuration;
using ElvoTor.Messages.Windows;
using ElvoTor.Messages.Systems;
using ElvoTor.UIModel.ViewProgressTasks;
using ElvoTor.Types.UserRights;
using ElvoTor.Actions;
using ElvoTor.Messages.CylinderGroups;
using System.Windows.Controls;
using ElvoTor.Parameters.Reports;
using ElvoTor.Parameters.Cylinders;
using System.Runtime.Remoting.Channels;
using ElvoTor.Managers.Reports.Interfaces;

namespace ElvoTor.ViewModels.Fragments.Cylinders
{
    /// <summary>
    /// Searchable list of CylinderListItemAdapter rows. Each row is a plain cylinder, a cylinder
    /// group, or a grouped cylinder, and the three are told apart both by their adapter class and
    /// by ID.ItemType.
    /// </summary>
    public class ViewModelFragmentCylinderList : ViewModelSearchable<CylinderListItemAdapter>
    {
        #region Private Atributes

        /// <summary>
        /// Rows bound to the grid. RefreshDataAsync and DoRefreshAfterSearchDone replace the whole
        /// collection, while the move commands and the list service calls in the message handlers
        /// edit it in place.
        /// </summary>
        private ObservableCollection<CylinderListItemAdapter> dataItems;
        private ICylinderListService cylinderListService;
        /// <summary>
        /// When false, only cylinders whose status is InStock or Installed are listed. It starts as
        /// true, InitializeCylinderListOptions overwrites it with the saved user setting, and
        /// ShowAllCommand toggles it and saves it back.
        /// </summary>
        private bool showAllChecked = true;
        private CylinderListItemAdapter selectedItem;

        private bool canHandleForeignSystems;
        private bool isLowResolution = false;

        /// <summary>
        /// Full, unfiltered list built by the latest OnBeforeSearch. OpenCylinderGroupInList copies
        /// group rows from it, so it stays null until the first search has run.
        /// </summary>
        private ObservableCollection<CylinderListItemAdapter> cylinderListTemp;
        /// <summary>
        /// Copied from e.IsEmpty in OnBeforeSearch. While it is true the search is given no source
        /// data, and DoRefreshAfterSearchDone reloads the whole list instead of showing filtered
        /// rows.
        /// </summary>
        private bool filterApplied = false;
        /// <summary>
        /// Set by OnResetSearch and cleared by the next DoRefreshAfterSearchDone. While it is set,
        /// filtered results are not shown, and that pass reloads the list with loading true.
        /// </summary>
        private bool needToLoadAfterDataTemplateChange = false;
        private ICylindersService cylindersService;
        private ICylinderGroupsService cylinderGroupsService;
        private ObservableCollection<object> selectedGridItems;
        private IEncryptedFirmwaresService encryptedFirmwaresService;
        private ICylinderFirmwareUpgradeSessionsActions cylinderFirmwareUpgradeSessionsActions;
        private IUserConfigurationService userConfigurationService;
        /// <summary>
        /// Caches the result of the UpdateFirwareVisible lookup.
        /// EncryptedFirmwaresChangedMessageReceived clears it so that the next read queries the
        /// service again.
        /// </summary>
        private bool firmwareInformationResolved = false;
        private bool updateFirwareVisible = false;
        /// <summary>
        /// While this is Ordered, both move commands refuse to run, just as they do when the list
        /// service reports Filtered mode.
        /// </summary>
        private CylinderListDataMode cylinderListColumnsMode = CylinderListDataMode.Normal;

        #endregion

        #region Public Properties

        /// <summary>
        /// Resolved from the ServiceLocator on the first read and kept in the field afterwards. The
        /// other service properties below follow the same lazy pattern.
        /// </summary>
        public IEncryptedFirmwaresService EncryptedFirmwaresService
        {
            get
            {
                if (encryptedFirmwaresService == null)
                    encryptedFirmwaresService = ServiceLocator.Current.GetService<IEncryptedFirmwaresService>();

                return encryptedFirmwaresService;
            }
        }

        public ICylinderFirmwareUpgradeSessionsActions CylinderFirmwareUpgradeSessionsActions
        {
            get
            {
                if (cylinderFirmwareUpgradeSessionsActions == null)
                    cylinderFirmwareUpgradeSessionsActions = ServiceLocator.Current.GetService<ICylinderFirmwareUpgradeSessionsActions>();

                return cylinderFirmwareUpgradeSessionsActions;
            }
        }

        /// <summary>
        /// Read-only from outside. ShowAllCommand is the only shown code that changes the backing
        /// field after start-up.
        /// </summary>
        public bool ShowAllChecked
        {
            get
            {
                return showAllChecked;
            }
        }
        #endregion

        #region Contructor

        /// <summary>
        /// Only passes the column section to the base class. Commands, options, data and message
        /// subscriptions are all set up later in DeferredConstructor.
        /// </summary>
        public ViewModelFragmentCylinderList() : base(ColumnsSection.CylinderList)
        {

        }

        #endregion

        #region Public Methods

        /// <summary>
        /// The order matters here. The options are read before the first load so that the load uses
        /// the saved show-all value. RefreshDataAsync is started without being awaited, so
        /// SetSourceData receives whatever DataItems holds at that moment, which may still be null.
        /// Later refreshes and searches hand the loaded list to the search context.
        /// </summary>
        public override void DeferredConstructor()
        {
            IsLowResolution = false;

            DefineCommands();
            InitializeCylinderListOptions();
            _ = RefreshDataAsync(true);
            SetCanHandleForeignSystems();
            SubscribeMessages();
            SearchContext.SetSourceData(DataItems);
        }

        public override void Dispose()
        {
            // Removes the handlers registered in SubscribeMessages before the base teardown runs.
            UnsubscribeMessages();

            base.Dispose();

        }

        /// <summary>
        /// The setter raises no change notification. Every caller therefore follows it with
        /// Changed("IsLowResolution") itself.
        /// </summary>
        public bool IsLowResolution
        {
            get => isLowResolution;
            set { isLowResolution = value; }
        }

        public bool CanHandleForeignSystems
        {
            get => canHandleForeignSystems;
            set { canHandleForeignSystems = value; Changed("CanHandleForeignSystems"); }
        }

        /// <summary>
        /// The single current row. The delete and move commands fall back on it, and the message
        /// handlers point it at the row that was just created, updated or left nearest to a deleted
        /// one.
        /// </summary>
        public CylinderListItemAdapter SelectedItem
        {
            get
            {
                if (selectedItem == null)
                    return null;

                return selectedItem;

            }
            set
            {
                selectedItem = value;

                Changed("SelectedItem");
            }
        }

        public ObservableCollection<CylinderListItemAdapter> DataItems
        {
            get
            {
                return dataItems;
            }
            set
            {
                dataItems = value;
            }
        }

        /// <summary>
        /// Multi-selection from the grid, held as plain objects. Every command casts each entry to
        /// CylinderListItemAdapter. Assigning the same reference does nothing, and each
        /// RefreshDataAsync replaces it with a new empty collection, which drops the old selection.
        /// </summary>
        public ObservableCollection<object> SelectedGridItems
        {
            get
            {
                return selectedGridItems;
            }
            set
            {
                if (selectedGridItems == value)
                    return;

                selectedGridItems = value;
                Changed("SelectedGridItems");

            }
        }

        public ICylinderListService CylinderListService
        {
            get
            {
                if (cylinderListService == null)
                    cylinderListService = ServiceLocator.Current.GetService<ICylinderListService>();
                return cylinderListService;

            }

        }

        /// <summary>
        /// Asks IUserRightsActions on every read and caches nothing, so a change of rights is
        /// picked up the next time the binding reads the value.
        /// </summary>
        public bool CreateManuallyCylindersEnabled
        {
            get
            {
                var userRightsManager = ServiceLocator.Current.GetService<IUserRightsActions>();
                return userRightsManager.CheckEditUserRight(UserRightItemType.SelfCreatedCylinders, false);
            }
        }

        public bool PrintCylinderListEnabled
        {
            get
            {
                var userRightsManager = ServiceLocator.Current.GetService<IUserRightsActions>();
                return userRightsManager.CheckEditUserRight(UserRightItemType.PrintCylinderList, false);
            }
        }

        #endregion

        #region Private Properties

        private ICylindersService CylindersService
        {
            get
            {
                if (cylindersService == null)
                    cylindersService = ServiceLocator.Current.GetService<ICylindersService>();
                return cylindersService;

            }

        }

        private ICylinderGroupsService CylinderGroupsService
        {
            get
            {
                if (cylinderGroupsService == null)
                    cylinderGroupsService = ServiceLocator.Current.GetService<ICylinderGroupsService>();
                return cylinderGroupsService;

            }

        }

        private IUserConfigurationService UserConfigurationService
        {
            get
            {
                if (userConfigurationService == null)
                    userConfigurationService = ServiceLocator.Current.GetService<IUserConfigurationService>();
                return userConfigurationService;

            }

        }



        /// <summary>
        /// True only when the current system has both a Cylinder and a Downloader encrypted
        /// firmware. The result is cached until a firmware-change message clears the flag. It also
        /// shifts the compact-layout width threshold in MainWindowSizeChangedMessageReceived.
        /// </summary>
        public bool UpdateFirwareVisible
        {
            get
            {
                if (!firmwareInformationResolved)
                {
                    var encryptedCylinderFirmware = EncryptedFirmwaresService.GetEncryptedFirmwareByType(
                        ProgramContext.Current.System.CurrentSystem.ID,
                        Types.EncryptedFirmwares.EncryptedFirmwareType.Cylinder);

                    var encryptedDownloaderFirmware = EncryptedFirmwaresService.GetEncryptedFirmwareByType(
                        ProgramContext.Current.System.CurrentSystem.ID,
                        Types.EncryptedFirmwares.EncryptedFirmwareType.Downloader);

                    if (encryptedCylinderFirmware == null || encryptedDownloaderFirmware == null)
                        updateFirwareVisible = false;
                    else
                        updateFirwareVisible = true;

                    firmwareInformationResolved = true;
                }

                return updateFirwareVisible;

            }
        }


        /// <summary>
        /// Raises a change notification on every set, even when the value is unchanged. The value
        /// Ordered blocks the move commands.
        /// </summary>
        public CylinderListDataMode CylinderListColumnsMode { get => cylinderListColumnsMode; set { cylinderListColumnsMode = value; Changed("CylinderListColumnsMode"); } }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Adds no rule of its own; the base class decides.
        /// </summary>
        public override bool TransitionAllowed()
        {
            return base.TransitionAllowed();
        }

        /// <summary>
        /// Sets the compact layout from the main window width when the screen is activated. The
        /// threshold is MinResolution minus 50, or MinResolution itself for Italian. For
        /// example, with a MinResolution of 1000 the threshold is 950, and a 940 wide window is
        /// compact.
        /// </summary>
        public override void Activated()
        {
            // Only the first application window is measured, and only when it is the main view. In
            // every other case the shared flag already in ProgramContext is taken as it stands.
            if (Application.Current.Windows[0] != null && Application.Current.Windows[0] is ElvoTor.Views.General.ViewMain)
            {

                var diference = Themes.Utils.MainButtonsMinWidth.MinResolution - 50;


                if (LanguageManager.IDLanguage == LanguageManager.ItalianId)
                {
                    diference = Themes.Utils.MainButtonsMinWidth.MinResolution;
                }

                if (Application.Current.Windows[0].RenderSize.Width < diference)
                {
                    ProgramContext.Current.UI.IsLowResolution = true;
                }
                else
                {
                    ProgramContext.Current.UI.IsLowResolution = false;
                }

                this.IsLowResolution = ProgramContext.Current.UI.IsLowResolution;
                this.Changed("IsLowResolution");
            }

            // Runs after the branch as well, so when the method returns the local flag always
            // matches ProgramContext.Current.UI.IsLowResolution and a change has been raised.
            this.IsLowResolution = ProgramContext.Current.UI.IsLowResolution;
            this.Changed("IsLowResolution");
        }

        /// <summary>
        /// Does nothing if the list service already reports its data as loaded. Otherwise it
        /// reloads on the UI dispatcher and hands the new rows to the search context.
        /// Dispatcher.Invoke returns the Task of the async lambda, so the awaits wait for the whole
        /// reload. Only after that is ListDataLoadedMessage sent with true.
        /// </summary>
        public override async void Refresh()
        {
            if (CylinderListService.DataLoaded)
                return;

            await Task.Delay(5);

            await Application.Current.Dispatcher.Invoke(async () =>
            {
                await RefreshDataAsync();
                SearchContext.SetSourceData(DataItems);
            });

            await Task.Delay(10);

            MessageManager.Send(new ListDataLoadedMessage(ListEntityType.CylinderList, true));
        }

        /// <summary>
        /// The filtered rows are not shown as they arrive. DoRefreshAfterSearchDone first adds the
        /// group rows that matched grouped cylinders need, or reloads the full list.
        /// </summary>
        public override void OnSearchDone(SearchDoneEventArgs<CylinderListItemAdapter> e)
        {
            DoRefreshAfterSearchDone(e.FilteredData);

            Changed("DataItems");
        }

        /// <summary>
        /// Rejects copy and paste for nine columns: model, count, the four external ID columns, the
        /// two minimum key access level columns, and cylinder group. Every other column is allowed.
        /// </summary>
        public override bool CanCopyPaste(Columns field)
        {
            if (Columns.CylinderListModel == field)
                return false;

            if (Columns.CylinderListCount == field)
                return false;

            if (Columns.CylinderListExternalID == field)
                return false;

            if (Columns.CylinderListExternalIDFormat == field)
                return false;

            if (Columns.CylinderListExternalIDLength == field)
                return false;
            if (Columns.CylinderListExternalIDInvert == field)
                return false;

            if (Columns.CylinderListMinimumKeyAccessLevel == field)
                return false;
            if (Columns.CylinderListMinimumKeyAccessLevelKey == field)
                return false;
            if (Columns.CylinderListCylinderGroup == field)
                return false;

            return true;
        }

        /// <summary>
        /// Builds the full hierarchy straight from the cylinder and cylinder group services, not
        /// from the list service. It first collects ungrouped cylinders and all groups, then sorts
        /// them by Position, then puts each group's cylinders right after it. Example: an ungrouped
        /// cylinder at Position 1, group G at 2 holding A and B, and a cylinder at 5 give the rows
        /// cylinder, G, A, B, cylinder.
        /// </summary>
        public override void OnBeforeSearch(BeforeSearchEventArgs<CylinderListItemAdapter> e)
        {
            ObservableCollection<CylinderListItemAdapter> dataItems = new ObservableCollection<CylinderListItemAdapter>();

            var cylinders = CylindersService.GetCylindersBySystem(ProgramContext.Current.System.CurrentSystem.ID);

            ObservableCollection<CylinderListItemAdapter> aux = new ObservableCollection<CylinderListItemAdapter>();


            int cylindersQty = cylinders.Count;

            List<CylinderListItemAdapter> orderAux = new List<CylinderListItemAdapter>();


            for (var i = 0; i < cylindersQty; i++)
            {
                // Only cylinders with IDCylinderGroup 0 are taken in this pass. Cylinders that
                // belong to a group are added later, beneath their group's row.
                if (cylinders[i].IDCylinderGroup == 0)
                {
                    var item = new CylinderListItemCylinderAdapter(cylinders[i]);

                    if (!ShowAllChecked)
                    {
                        if (item.Status != CylinderStatus.InStock && item.Status != CylinderStatus.Installed)
                            continue;
                        else
                            aux.Add(item);
                    }
                    else
                    {
                        aux.Add(item);
                    }
                }
            }

            var cylinderGroups = CylinderGroupsService.GetCylinderGroupsBySystem(ProgramContext.Current.System.CurrentSystem.ID);
            int cylinderGroupsQty = cylinderGroups.Count;

            // Groups are listed whatever the show-all setting; the status filter applies only to
            // cylinders.
            for (int i = 0; i < cylinderGroupsQty; i++)
            {
                var item = new CylinderListItemCylinderGroupAdapter(cylinderGroups[i]);

                aux.Add(item);
            }

            // OrderBy is a stable sort, so rows with equal Position keep their insertion order,
            // which puts cylinders before groups.
            orderAux = aux.OrderBy(c => c.Position).ToList(); ;

            for (int i = 0; i < orderAux.Count; i++)
            {
                dataItems.Add(orderAux[i]);

                if (orderAux[i].ID.ItemType == CylinderListItemType.CylinderGroup)
                {
                    CylinderListItemCylinderGroupAdapter cylinderGroup = (CylinderListItemCylinderGroupAdapter)orderAux[i];

                    // A group's cylinders are added in the order the service returns them, with
                    // the same status filter as ungrouped cylinders, and are not sorted again
                    // here.
                    var cylindersList = CylindersService.GetCylindersByCylinderGroup(cylinderGroup.UnderlyingCylinderGroup);


                    for (int j = 0; j < cylindersList.Count; j++)
                    {
                        if (!ShowAllChecked)
                        {
                            if (cylindersList[j].Status == CylinderStatus.InStock ||
                                cylindersList[j].Status == CylinderStatus.Installed
                             )
                                dataItems.Add(new CylinderListItemCylinderGroupedAdapter(cylindersList[j]));

                        }
                        else
                        {
                            dataItems.Add(new CylinderListItemCylinderGroupedAdapter(cylindersList[j]));

                        }
                    }

                }
            }

            // Kept for OpenCylinderGroupInList, which takes group rows from this unfiltered list
            // during DoRefreshAfterSearchDone.
            cylinderListTemp = dataItems;

            filterApplied = e.IsEmpty;

            // The two conditions are exact opposites, so SourceData is always set: to the fresh
            // list, or to null when a reset reload is pending or e.IsEmpty was true.
            if (!needToLoadAfterDataTemplateChange && !filterApplied)
                e.SourceData = cylinderListTemp;

            if (needToLoadAfterDataTemplateChange || filterApplied)
                e.SourceData = null;

        }

        /// <summary>
        /// Sets the flag before the reload, so the DoRefreshAfterSearchDone triggered by the reset
        /// reloads with loading true instead of showing filtered rows. The reload here also passes
        /// loading true.
        /// </summary>
        public override async void OnResetSearch()
        {
            needToLoadAfterDataTemplateChange = true;

            await Task.Delay(5);

            await Application.Current.Dispatcher.Invoke(async () =>
            {
                await RefreshDataAsync(true);
                SearchContext.SetSourceData(DataItems);
            });

            await Task.Delay(10);

            Changed("DataItems");

        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Runs on a thread-pool task. It clears the grid selection, copies the shared
        /// low-resolution flag, and sends ListDataLoadedMessage with false when the service already
        /// holds data. It fetches the list on the UI dispatcher and then sets the service to Normal
        /// mode. Any exception is logged and shown as a database error, so the returned task
        /// completes without faulting.
        /// </summary>
        private Task RefreshDataAsync(bool loading = false)
        {
            Task t = Task.Run(() =>
            {
                try
                {
                    // Assigns both the property and the field. The property raises
                    // SelectedGridItems, and the old selection objects are dropped along with the
                    // previous rows.
                    SelectedGridItems = selectedGridItems = new ObservableCollection<object>();

                    Changed(CylinderListItemAdapter.NotifyGrid.SelectedGridItems.ToString());
                    IsLowResolution = ProgramContext.Current.UI.IsLowResolution;
                    Changed("IsLowResolution");

                    if (CylinderListService.DataLoaded)
                        MessageManager.Send(new ListDataLoadedMessage(ListEntityType.CylinderList, false));

                    // Dispatcher.Invoke blocks this worker until the UI thread has assigned
                    // DataItems, so the SetDataMode call below already sees the new collection.
                    // The third argument passes on the caller's loading flag.
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        var aux = CylinderListService.GetCylinderListBySystem(ProgramContext.Current.System.CurrentSystem.ID, ShowAllChecked, loading);

                        DataItems = aux;

                    });

                    // Normal mode is one of the conditions the move commands check, so each reload
                    // lets moving work again after a filtered view.
                    CylinderListService.SetDataMode(DataItems, CylinderListDataMode.Normal);
                }
                catch (Exception ex)
                {
                    LogManager.LogException(ex);
                    MessageDialogManager.ShowError(LanguageManager[(int)LABELS.CYLINDERS_DB_CONNECT_ERROR]);
                }
            });
            return t;

        }

        /// <summary>
        /// Called at start-up and again on every LicenseChangedMessage. The property setter raises
        /// the change the view binds to.
        /// </summary>
        private void SetCanHandleForeignSystems()
        {
            CanHandleForeignSystems = ServiceLocator.Current.GetService<ICLIQLicenseManager>().IsForeignSystemsManagementLicensed();
        }

        #region OpenDataSchema

        /// <summary>
        /// Rebuilds the visible rows from the search result. Group and plain cylinder rows are kept
        /// as they are. Each grouped cylinder has its group row placed before it, taken from
        /// cylinderListTemp and marked Opened if the group did not match itself. Rows of any other
        /// type are dropped. Example: matching only cylinder B of group 7 gives the rows group 7
        /// (Opened) and B.
        /// </summary>
        private async void DoRefreshAfterSearchDone(ObservableCollection<CylinderListItemAdapter> filteredData)
        {
            ObservableCollection<CylinderListItemAdapter> result = new ObservableCollection<CylinderListItemAdapter>();


            for (int i = 0; i < filteredData.Count; i++)
            {
                if (filteredData[i].ID.ItemType == CylinderListItemType.CylinderGroup)
                {
                    // A group that matched the search directly is shown with NodeState None,
                    // except when filterApplied is set.
                    if (!filterApplied)
                    {
                        filteredData[i].NodeState = ListNodeState.None;
                    }
                    result.Add(filteredData[i]);
                }

                if (filteredData[i].ID.ItemType == CylinderListItemType.CylinderGrouped)
                {
                    CylinderListItemCylinderGroupedAdapter cylinderGrouped = (CylinderListItemCylinderGroupedAdapter)filteredData[i];

                    // Called before the cylinder is added, so the group row always comes before
                    // its member. If the group row is already in the result, it is only marked
                    // Opened.
                    OpenCylinderGroupInList(CylinderListItemType.CylinderGroup, cylinderGrouped.UnderlyingCylinder.IDCylinderGroup, result);
                    result.Add(filteredData[i]);
                }


                if (filteredData[i].ID.ItemType == CylinderListItemType.Cylinder)
                {
                    result.Add(filteredData[i]);
                }
            }

            // Only a real filtered result replaces DataItems, and it switches the service to
            // Filtered mode, in which the move commands refuse.
            if (!needToLoadAfterDataTemplateChange && !filterApplied)
            {
                DataItems = result;
                CylinderListService.SetDataMode(DataItems, CylinderListDataMode.Filtered);

            }

            // Remembers whether this pass follows a reset, so that the reload below passes loading
            // true exactly once, and the flag is cleared for later searches.
            var opened = false;
            if (needToLoadAfterDataTemplateChange)
            {
                opened = true;
                needToLoadAfterDataTemplateChange = false;
            }

            // When e.IsEmpty was true, the full list is reloaded instead of the filtered one, with
            // the same dispatcher pattern and short delays as Refresh.
            if (filterApplied)
            {
                await Task.Delay(5);
                await Application.Current.Dispatcher.Invoke(async () =>
                {
                    await RefreshDataAsync(opened);
                });
                await Task.Delay(10);

            }

            Changed(CylinderListItemAdapter.NotifyGrid.CylinderListItem.ToString());

        }

        /// <summary>
        /// First looks in newCylinderList for a row of the given type and ID. If none is there, it
        /// copies the matching row from cylinderListTemp, marks it Opened and appends it. If one is
        /// there, it marks that row Opened unless it already is. cylinderListTemp must already be
        /// filled by OnBeforeSearch.
        /// </summary>
        private void OpenCylinderGroupInList(CylinderListItemType type, int ID, ObservableCollection<CylinderListItemAdapter> newCylinderList)
        {
            bool pendingCylinders = true;

            int numIt = 0;
            while (numIt < newCylinderList.Count)
            {
                if (newCylinderList[numIt].ID.ItemType == type)
                {
                    if (newCylinderList[numIt].ID.ID == ID)
                    {
                        pendingCylinders = false;
                        break;
                    }
                }
                numIt++;
            }

            if (pendingCylinders)
            {
                //search for entity who need processing in cylinderlist
                numIt = 0;
                while (numIt < cylinderListTemp.Count)
                {
                    if (cylinderListTemp[numIt].ID.ItemType == type)
                    {
                        if (cylinderListTemp[numIt].ID.ID == ID)
                        {
                            cylinderListTemp[numIt].NodeState = ListNodeState.Opened;

                            newCylinderList.Add(cylinderListTemp[numIt]);

                            break;
                        }
                    }
                    numIt++;
                }
            }
            else
            {
                numIt = 0;
                while (numIt < cylinderListTemp.Count)
                {
                    if (newCylinderList[numIt].ID.ItemType == type)
                    {
                        if (newCylinderList[numIt].ID.ID == ID)
                        {
                            if (newCylinderList[numIt].NodeState == ListNodeState.Opened)
                                break;


                            newCylinderList[numIt].NodeState = ListNodeState.Opened;

                            break;
                        }
                    }
                    numIt++;
                }
            }
        }

        #endregion

        #endregion

        #region Command

        /// <summary>
        /// Assigned in DefineCommands. They are null until DeferredConstructor has run.
        /// </summary>
        public ICommand ShowNewCylinderCommand { get; set; }
        public ICommand ShowNewCylinderGroupCommand { get; set; }
        public ICommand ShowNewMultipleCylinderCommand { get; set; }
        public ICommand DeleteCylinderCommand { get; set; }
        public ICommand MoveCylinderDownCommand { get; set; }
        public ICommand MoveCylinderUpCommand { get; set; }
        public ICommand ShowReportCommand { get; private set; }
        
        public ICommand ShowAllCommand { get; private set; }
        public ICommand ShowUpgradeFirmwareCommand { get; private set; }
        public ICommand ShowCylinderFirmwareUpgradeSessionsCommand { get; private set; }
        public ICommand RemakeCylinderListCommand { get; private set; }
        public ICommand FixCylinderExternalID { get; private set; }
        public ICommand OpenCloseNodesCommand { get; private set; }
        public ICommand OpenNodesCommand { get; private set; }
        public ICommand CloseNodesCommand { get; private set; }

        /// <summary>
        /// Commands given null as the second argument have no CanExecute check of their own. Delete
        /// and move bind their CanExecute methods, and the Execute handlers call those methods
        /// again before acting.
        /// </summary>
        private void DefineCommands()
        {
            ShowNewCylinderCommand = new RelayCommand(ShowNewCylinderCommand_Executed, null);
            DeleteCylinderCommand = new RelayCommand(DeleteCylinderCommand_Executed, DeleteCylinderCommand_CanExecute);
            MoveCylinderDownCommand = new RelayCommand(MoveCylinderDownCommand_Executed, MoveCylinderDown_CanExecute);
            MoveCylinderUpCommand = new RelayCommand(MoveCylinderUpCommand_Executed, MoveCylinderUp_CanExecute);
            ShowNewMultipleCylinderCommand = new RelayCommand(ShowNewMultipleCylinderCommand_Executed, ShowNewMultipleCylinderCommand_CanExecute);
            ShowNewCylinderGroupCommand = new RelayCommand(ShowNewCylinderGroupCommand_Executed, null);
            ShowReportCommand = new RelayCommand(ShowReportCommand_Executed, null);
            ShowAllCommand = new RelayCommand(ShowAllCommand_Executed, null);
            ShowUpgradeFirmwareCommand = new RelayCommand(ShowUpgradeFirmwareCommand_Executed, null);
            ShowCylinderFirmwareUpgradeSessionsCommand = new RelayCommand(ShowCylinderFirmwareUpgradeSessionsCommand_Executed, null);
            RemakeCylinderListCommand = new RelayCommand(RemakeCylinderListCommand_Executed, null);
            FixCylinderExternalID = new RelayCommand(FixCylinderExternalID_Executed, null);
            OpenCloseNodesCommand = new RelayCommand(OpenCloseNodesCommand_Executed, null);
            OpenNodesCommand = new RelayCommand(OpenNodesCommand_Executed, null);
            CloseNodesCommand = new RelayCommand(CloseNodesCommand_Executed, null);
        }

        /// <summary>
        /// Must run before the first load, so that RefreshDataAsync filters by the saved show-all
        /// choice and not by the field's initial true.
        /// </summary>
        private void InitializeCylinderListOptions()
        {
            showAllChecked = UserConfigurationService.UserConfiguration.Lists.CylinderListShowAll;
        }

        /// <summary>
        /// Acts as a toggle. If any group row is Opened, all groups are closed; only when none is
        /// open are all groups opened. Example: one of three groups open means all three are
        /// closed.
        /// </summary>
        private void OpenCloseNodesCommand_Executed(object obj)
        {
            var canExecute = true;


            for (int i = 0; i < DataItems.Count; i++)
            {
                if (DataItems[i].ID.ItemType == CylinderListItemType.CylinderGroup)
                {
                    if (((CylinderListItemCylinderGroupAdapter)(DataItems[i])).NodeState == ListNodeState.Opened)
                    {
                        canExecute = false;
                        break;
                    }
                }
            }

            if (canExecute)
                OpenNodesCommand_Executed(obj);
            else
                CloseNodesCommand_Executed(obj);
        }

        /// <summary>
        /// Each closed group is opened through its own ClickNodeCommand, not by setting NodeState
        /// here, and a change notification follows each one. The close command below mirrors this
        /// for Opened groups.
        /// </summary>
        private void OpenNodesCommand_Executed(object obj)
        {
            for (int i = 0; i < DataItems.Count; i++)
            {
                if (DataItems[i].ID.ItemType == CylinderListItemType.CylinderGroup)
                {
                    if (((CylinderListItemCylinderGroupAdapter)(DataItems[i])).NodeState == ListNodeState.Closed)
                    {
                        ((CylinderListItemCylinderGroupAdapter)(DataItems[i])).ClickNodeCommand.Execute(null);

                        Changed(CylinderListItemAdapter.NotifyGrid.CylinderListItem.ToString());
                    }
                }
            }
        }

        private void CloseNodesCommand_Executed(object obj)
        {
            for (int i = 0; i < DataItems.Count; i++)
            {
                if (DataItems[i].ID.ItemType == CylinderListItemType.CylinderGroup)
                {
                    if (((CylinderListItemCylinderGroupAdapter)(DataItems[i])).NodeState == ListNodeState.Opened)
                    {
                        ((CylinderListItemCylinderGroupAdapter)(DataItems[i])).ClickNodeCommand.Execute(null);

                        Changed(CylinderListItemAdapter.NotifyGrid.CylinderListItem.ToString());
                    }
                }
            }
        }

        /// <summary>
        /// More than a pure check: it shows information dialogs when it refuses, and it may add
        /// SelectedItem to SelectedGridItems. It refuses in Filtered or Ordered mode, with an empty
        /// selection, or when the lowest selected row is already last. It also refuses a grouped
        /// cylinder whose group is not selected while an ungrouped cylinder or a group is also
        /// selected, and a grouped cylinder or open group that is already at its bottom limit.
        /// </summary>
        private bool MoveCylinderDown_CanExecute(object obj)
        {
            if (CylinderListService.GetDataMode() == CylinderListDataMode.Filtered ||
                CylinderListColumnsMode == CylinderListDataMode.Ordered)
            {
                MessageDialogManager.ShowInformation(LanguageManager[(int)LABELS.CYLINDERS_NOT_ALLOWED_FILTERED]);
                return false;
            }

            var cylindersList = new List<CylinderListItemAdapter>();
            var cylinderListItemService = ServiceLocator.Current.GetService<ICylinderListService>();

            CylinderListItemAdapter cylinderGroup = null;

            // Only the move-down check falls back on SelectedItem when nothing is selected in the
            // grid. Adding it here makes the execute handler see the same single row.
            if (SelectedGridItems.Count == 0)
            {
                if (SelectedItem != null)
                    SelectedGridItems.Add(SelectedItem);
            }


            foreach (var item in SelectedGridItems)
            {
                cylindersList.Add((CylinderListItemAdapter)item);
            }

            cylindersList = cylindersList.OrderBy(c => c.Position).ToList();

            // Compares the Position of the lowest selected row with that of the last row in
            // DataItems. Example: with selected rows at Positions 3 and 9 and a last row at
            // Position 9, moving down is refused.
            if (cylindersList.Count == 0 || cylindersList[cylindersList.Count - 1].Position == DataItems[DataItems.Count - 1].Position)
                return false;


            var canExecute = false;


            // Becomes true if the selection holds a group, or a cylinder row whose IDCylinderGroup
            // is 0. Only in that mixed case must every selected grouped cylinder also have its
            // group selected.
            for (int i = cylindersList.Count - 1; i >= 0; i--)
            {
                if (cylindersList[i] is CylinderListItemCylinderAdapter)
                {
                    if ((cylindersList[i] as CylinderListItemCylinderAdapter).UnderlyingCylinder.IDCylinderGroup == 0)
                    {
                        canExecute = true;
                        break;
                    }
                }

                if (cylindersList[i] is CylinderListItemCylinderGroupAdapter)
                {
                    canExecute = true;
                    break;
                }
            }

            for (int i = cylindersList.Count - 1; i >= 0; i--)
            {
                if (cylindersList[i] is CylinderListItemCylinderGroupedAdapter)
                {
                    if (canExecute)
                    {
                        if (!cylindersList.Contains(DataItems.Single(c => c.ID.ID == ((CylinderListItemCylinderGroupedAdapter)cylindersList[i]).UnderlyingCylinder.IDCylinderGroup &&
                         c.Type == CylinderListItemTypeType.G)))
                        {
                            MessageDialogManager.ShowInformation(LanguageManager[(int)LABELS.CYLINDERS_CANNOT_MOVE_UNTIL_ALL_SELECTED_IN_GROUP]);
                            return false;
                        }
                    }
                }
            }


            // Limits for a grouped cylinder at the bottom of the selection, using its group's
            // Position and CylinderQty. Example: a group at Position 4 with 3 cylinders gives 4 +
            // 3 = 7, so a selected grouped cylinder at Position 7 cannot move further down.
            if (cylindersList[cylindersList.Count - 1] is CylinderListItemCylinderGroupedAdapter)
            {
                cylinderGroup = cylindersList[cylindersList.Count - 1] as CylinderListItemCylinderAdapter;
                CylinderGroup underlyingCylinderGroup = CylinderGroupsService.GetCylinderGroupByID(cylinderGroup.IDSystem, (cylinderGroup as CylinderListItemCylinderAdapter).UnderlyingCylinder.IDCylinderGroup);

                if (cylindersList.Count > underlyingCylinderGroup.CylinderQty)
                {
                    if ((underlyingCylinderGroup.Position + underlyingCylinderGroup.CylinderQty) == DataItems.Count)
                        return false;
                }
                else
                {
                    if (cylindersList[cylindersList.Count - 1].Position == underlyingCylinderGroup.Position + underlyingCylinderGroup.CylinderQty)
                        return false;
                }

            }

            // For an open group at the bottom of the selection, the group row's index plus its
            // CylinderQty is taken as the index of its last member. Example: a group at index 6
            // with 3 cylinders in a 10-row list gives 6 + 3 = 9, the last index, so the move is
            // refused.
            if (cylindersList[cylindersList.Count - 1] is CylinderListItemCylinderGroupAdapter)
            {
                cylinderGroup = cylindersList[cylindersList.Count - 1] as CylinderListItemCylinderGroupAdapter;
                CylinderGroup underlyingCylinderGroup = (cylinderGroup as CylinderListItemCylinderGroupAdapter).UnderlyingCylinderGroup;

                if (cylinderGroup.NodeState == ListNodeState.Opened)
                {

                    int actualPosition;

                    actualPosition = DataItems.IndexOf(DataItems.Single(c => c.ID.ID == cylindersList[cylindersList.Count - 1].ID.ID && c.Type == CylinderListItemTypeType.G)) + underlyingCylinderGroup.CylinderQty;

                    if (actualPosition == DataItems.Count - 1)
                        return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Same mode and group checks as moving down, but the top test is Position 1, and there is
        /// no fallback to SelectedItem. A selected grouped cylinder cannot move up when it is the
        /// first of its group by Position, unless the row right above it is also selected.
        /// </summary>
        private bool MoveCylinderUp_CanExecute(object obj)
        {
            if (CylinderListService.GetDataMode() == CylinderListDataMode.Filtered ||
               CylinderListColumnsMode == CylinderListDataMode.Ordered)
            {
                MessageDialogManager.ShowInformation(LanguageManager[(int)LABELS.CYLINDERS_NOT_ALLOWED_FILTERED]);
                return false;
            }

            var cylindersList = new List<CylinderListItemAdapter>();
            var cylinderListItemService = ServiceLocator.Current.GetService<ICylinderListService>();

            CylinderListItemAdapter cylinderGroup = null;
            foreach (var item in SelectedGridItems)
            {
                cylindersList.Add((CylinderListItemAdapter)item);
            }

            cylindersList = cylindersList.OrderBy(c => c.Position).ToList();

            if (cylindersList.Count == 0 || cylindersList[0].Position == 1)
                return false;


            var canExecute = false;


            for (int i = cylindersList.Count - 1; i >= 0; i--)
            {
                if (cylindersList[i] is CylinderListItemCylinderAdapter)
                {
                    if ((cylindersList[i] as CylinderListItemCylinderAdapter).UnderlyingCylinder.IDCylinderGroup == 0)
                    {
                        canExecute = true;
                        break;
                    }
                }

                if (cylindersList[i] is CylinderListItemCylinderGroupAdapter)
                {
                    canExecute = true;
                    break;
                }
            }

            for (int i = cylindersList.Count - 1; i >= 0; i--)
            {
                if (cylindersList[i] is CylinderListItemCylinderGroupedAdapter)
                {
                    if (canExecute)
                    {
                        if (!cylindersList.Contains(DataItems.Single(c => c.ID.ID == ((CylinderListItemCylinderGroupedAdapter)cylindersList[i]).UnderlyingCylinder.IDCylinderGroup &&
                         c.Type == CylinderListItemTypeType.G)))
                        {
                            MessageDialogManager.ShowInformation(LanguageManager[(int)LABELS.CYLINDERS_CANNOT_MOVE_UNTIL_ALL_SELECTED_IN_GROUP]);
                            return false;
                        }
                    }
                }
            }

            for (int i = 0; i < cylindersList.Count; i++)
            {
                if (cylindersList[i] is CylinderListItemCylinderGroupedAdapter)
                {
                    cylinderGroup = cylindersList[i] as CylinderListItemCylinderAdapter;
                    List<Cylinder> cylinders = CylindersService.GetCylindersByCylinderGroup(CylinderGroupsService.GetCylinderGroupByID(cylinderGroup.IDSystem, (cylinderGroup as CylinderListItemCylinderAdapter).UnderlyingCylinder.IDCylinderGroup)).OrderBy(c => c.Position).ToList();

                    int actualPosition;


                    // The row is looked up by ID among non-group rows, so a group that shares the
                    // same numeric ID is not matched.
                    actualPosition = DataItems.IndexOf(DataItems.Single(c => c.ID.ID == cylinderGroup.ID.ID && c.Type != CylinderListItemTypeType.G));

                    if (cylindersList.Contains(DataItems[actualPosition - 1]))
                        continue;

                    if (cylinders[0].ID == cylinderGroup.ID.ID)
                        return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Runs the read-only check first and then the CanExecute check again, because a command
        /// can be executed without the grid asking CanExecute first. Rows are moved from the bottom
        /// of the selection upwards.
        /// </summary>
        private void MoveCylinderDownCommand_Executed(object obj)
        {
            var cylindersList = new List<CylinderListItemAdapter>();

            if (ProgramContext.Current.IsReadOnlyMode)
            {
                MessageDialogManager.ShowReadOnlyMode();
                return;
            }

            if (!MoveCylinderDown_CanExecute(obj))
                return;

            CylinderListItemAdapter cylinderGroup = null;
            foreach (var item in SelectedGridItems)
            {
                cylindersList.Add((CylinderListItemAdapter)item);
            }

            cylindersList = cylindersList.OrderBy(c => c.Position).ToList();

            bool movedWithGroup = false;

            // A grouped cylinder whose group is also selected is skipped, because moving the group
            // carries its members. The flag is cleared only by a non-grouped row, so a grouped row
            // whose group is not selected inherits the previous row's flag.
            for (int i = cylindersList.Count - 1; i >= 0; i--)
            {
                if (cylindersList[i] is CylinderListItemCylinderGroupedAdapter)
                {
                    var cylinderGrouped = cylindersList[i] as CylinderListItemCylinderGroupedAdapter;

                    if (cylindersList.Contains(DataItems.Single(c => c.ID.ID == cylinderGrouped.UnderlyingCylinder.IDCylinderGroup && c.Type == CylinderListItemTypeType.G)))
                    {
                        movedWithGroup = true;
                        continue;
                    }
                }
                else
                {
                    movedWithGroup = false;
                }

                if (movedWithGroup)
                    continue;

                cylinderGroup = cylindersList[i];

                // Groups and cylinders go through different ICylinderActions methods, and both
                // receive the show-all state.
                if (cylinderGroup is CylinderListItemCylinderGroupAdapter)
                    ServiceLocator.Current.GetService<ICylinderActions>().MoveGroupDown(cylinderGroup, ShowAllChecked);
                else
                    ServiceLocator.Current.GetService<ICylinderActions>().MoveCylinderDown(cylinderGroup, ShowAllChecked);

                // Brings DataItems into Position order in place, which keeps the bound collection
                // object. Example: positions [1, 3, 2] sort to [1, 2, 3]; the row with Position 2
                // is removed from index 2 and inserted at index 1.
                var lote = DataItems.OrderBy(c => c.Position).ToList();

                foreach (var item in lote)
                {
                    if (lote.IndexOf(item) != DataItems.IndexOf(item))
                    {
                        var a = DataItems.Remove(item);
                        DataItems.Insert(lote.IndexOf(item), item);
                    }
                }

                // The selection is restored by ID and by group or non-group type after each move.
                // With several rows selected, SelectedItem becomes the lowest row and the grid
                // selection is refilled from the bottom up.
                if (cylindersList.Count == 1)
                {
                    cylinderGroup = cylindersList[cylindersList.Count - 1];

                    SelectedItem = null;

                    if (cylinderGroup is CylinderListItemCylinderGroupAdapter)
                        SelectedItem = DataItems[DataItems.IndexOf(DataItems.Single(c => c.ID.ID == cylinderGroup.ID.ID && c.Type == CylinderListItemTypeType.G))];
                    else
                        SelectedItem = DataItems[DataItems.IndexOf(DataItems.Single(c => c.ID.ID == cylinderGroup.ID.ID && c.Type != CylinderListItemTypeType.G))];
                }
                else
                {
                    SelectedItem = null;

                    if (cylindersList[cylindersList.Count - 1] is CylinderListItemCylinderGroupAdapter)
                        SelectedItem = DataItems[DataItems.IndexOf(DataItems.Single(c => c.ID.ID == cylindersList[cylindersList.Count - 1].ID.ID && c.Type == CylinderListItemTypeType.G))];
                    else
                        SelectedItem = DataItems[DataItems.IndexOf(DataItems.Single(c => c.ID.ID == cylindersList[cylindersList.Count - 1].ID.ID && c.Type != CylinderListItemTypeType.G))];

                    SelectedGridItems.Clear();

                    foreach (var selectedItem in cylindersList.OrderByDescending(c => c.Position))
                        SelectedGridItems.Add(selectedItem);

                }
            }

            // Runs once after all moves. It uses the system of the first selected row, and the
            // message tells other screens that the order has changed.
            ServiceLocator.Current.GetService<ICylinderListLockchartService>().Reset(cylindersList[0].IDSystem, true);

            MessageManager.Send(new CylinderMovedInListMessage());

        }

        /// <summary>
        /// Mirror of the move-down handler, but rows are moved from the top of the selection
        /// downwards. A grouped cylinder is skipped only when its group is selected and the row
        /// before it in the selection is a group. The first selected row becomes SelectedItem.
        /// </summary>
        private void MoveCylinderUpCommand_Executed(object obj)
        {
            var cylindersList = new List<CylinderListItemAdapter>();

            if (ProgramContext.Current.IsReadOnlyMode)
            {
                MessageDialogManager.ShowReadOnlyMode();
                return;
            }

            if (!MoveCylinderUp_CanExecute(obj))
                return;

            CylinderListItemAdapter cylinderGroup = null;
            foreach (var item in SelectedGridItems)
            {
                cylindersList.Add((CylinderListItemAdapter)item);
            }

            cylindersList = cylindersList.OrderBy(c => c.Position).ToList();

            bool movedWithGroup = false;

            for (int i = 0; i < cylindersList.Count; i++)
            {
                if (cylindersList[i] is CylinderListItemCylinderGroupedAdapter)
                {
                    var cylinderGrouped = cylindersList[i] as CylinderListItemCylinderGroupedAdapter;

                    if (cylindersList.Contains(DataItems.Single(c => c.ID.ID == cylinderGrouped.UnderlyingCylinder.IDCylinderGroup && c.Type == CylinderListItemTypeType.G)) &&
                        cylindersList[i - 1] is CylinderListItemCylinderGroupAdapter)
                    {
                        movedWithGroup = true;
                        continue;
                    }
                }
                else
                {
                    movedWithGroup = false;
                }

                if (movedWithGroup)
                    continue;

                cylinderGroup = cylindersList[i];

                if (cylinderGroup is CylinderListItemCylinderGroupAdapter)
                    ServiceLocator.Current.GetService<ICylinderActions>().MoveGroupUp(cylinderGroup, ShowAllChecked);
                else
                    ServiceLocator.Current.GetService<ICylinderActions>().MoveCylinderUp(cylinderGroup, ShowAllChecked);

                var lote = DataItems.OrderBy(c => c.Position).ToList();

                foreach (var item in lote)
                {
                    if (lote.IndexOf(item) != DataItems.IndexOf(item))
                    {
                        var a = DataItems.Remove(item);
                        DataItems.Insert(lote.IndexOf(item), item);
                    }
                }

                if (cylindersList.Count == 1)
                {
                    cylinderGroup = cylindersList[cylindersList.Count - 1];

                    SelectedItem = null;

                    if (cylinderGroup is CylinderListItemCylinderGroupAdapter)
                        SelectedItem = DataItems[DataItems.IndexOf(DataItems.Single(c => c.ID.ID == cylinderGroup.ID.ID && c.Type == CylinderListItemTypeType.G))];
                    else
                        SelectedItem = DataItems[DataItems.IndexOf(DataItems.Single(c => c.ID.ID == cylinderGroup.ID.ID && c.Type != CylinderListItemTypeType.G))];
                }
                else
                {
                    SelectedItem = null;

                    if (cylindersList[0] is CylinderListItemCylinderGroupAdapter)
                        SelectedItem = DataItems[DataItems.IndexOf(DataItems.Single(c => c.ID.ID == cylindersList[0].ID.ID && c.Type == CylinderListItemTypeType.G))];
                    else
                        SelectedItem = DataItems[DataItems.IndexOf(DataItems.Single(c => c.ID.ID == cylindersList[0].ID.ID && c.Type != CylinderListItemTypeType.G))];

                    SelectedGridItems.Clear();

                    foreach (var selectedItem in cylindersList)
                        SelectedGridItems.Add(selectedItem);

                }
            }

            ServiceLocator.Current.GetService<ICylinderListLockchartService>().Reset(cylindersList[0].IDSystem, true);

            MessageManager.Send(new CylinderMovedInListMessage());

        }

        /// <summary>
        /// Flips the option and saves it for the current system and user right away, so the choice
        /// is kept. It then reloads with the new filter and hands the rows to the search context.
        /// </summary>
        private async void ShowAllCommand_Executed(object obj)
        {
            this.showAllChecked = !showAllChecked;

            UserConfigurationService.UserConfiguration.Lists.CylinderListShowAll = showAllChecked;
            UserConfigurationService.UpdateUserConfiguration(ProgramContext.Current.System.CurrentSystem.ID, ProgramContext.Current.Authentication.AuthenticatedUser.ID, UserConfigurationService.UserConfiguration);

            Changed(CylinderListItemAdapter.NotifyGrid.CylinderListItem.ToString());

            await Task.Delay(5);

            await Application.Current.Dispatcher.Invoke(async () =>
            {
                await RefreshDataAsync();
                SearchContext.SetSourceData(DataItems);
            });

            await Task.Delay(10);
        }

        private bool ShowNewMultipleCylinderCommand_CanExecute(object obj)
        {
            return true;
        }

        /// <summary>
        /// The limit check asks for room for one cylinder before the dialog opens. The
        /// multi-creation dialog itself is not given any count here.
        /// </summary>
        private void ShowNewMultipleCylinderCommand_Executed(object obj)
        {
            if (!ShowNewMultipleCylinderCommand_CanExecute(obj))
                return;

            if (ProgramContext.Current.IsReadOnlyMode)
            {
                MessageDialogManager.ShowReadOnlyMode();
                return;
            }

            if (!ApplicationLimits.Current.CanCreateAmmountOfCylinders(ProgramContext.Current.System.CurrentSystem.ID, 1))
            {
                MessageDialogManager.ShowInformation(LanguageManager[(int)LABELS.LIMIT_CYLINDERS_EXCEEDED]);
                return;
            }

            var v = ViewManager.ShowViewDialog<ElvoTor.Views.Cylinders.ViewNewMultipleCylinderCard>(nameof(ElvoTor.Views.Cylinders.ViewNewMultipleCylinderCard));
        }

        private void ShowNewCylinderGroupCommand_Executed(object obj)
        {
            if (ProgramContext.Current.IsReadOnlyMode)
            {
                MessageDialogManager.ShowReadOnlyMode();
                return;
            }

            var v = ViewManager.ShowViewDialog<ElvoTor.Views.Cylinders.ViewNewCylinderGroupCard>(nameof(ElvoTor.Views.Cylinders.ViewNewCylinderGroupCard));
        }

        private void ShowNewCylinderCommand_Executed(object obj)
        {
            if (ProgramContext.Current.IsReadOnlyMode)
            {
                MessageDialogManager.ShowReadOnlyMode();
                return;
            }

            if (!ApplicationLimits.Current.CanCreateAmmountOfCylinders(ProgramContext.Current.System.CurrentSystem.ID, 1))
            {
                MessageDialogManager.ShowInformation(LanguageManager[(int)LABELS.LIMIT_CYLINDERS_EXCEEDED]);
                return;
            }

            var v = ViewManager.ShowViewDialog<ElvoTor.Views.Cylinders.ViewNewCylinderCard>(nameof(ElvoTor.Views.Cylinders.ViewNewCylinderCard));
        }

        /// <summary>
        /// Needs a SelectedItem, and every selected cylinder, whether the single current row or any
        /// grid row, must have CreationMode Manually. Group rows pass without that check. Example:
        /// one automatically created cylinder in a multi-selection disables the command.
        /// </summary>
        private bool DeleteCylinderCommand_CanExecute(object obj)
        {
            if (SelectedItem == null)
                return false;

            if (SelectedItem is CylinderListItemCylinderAdapter)
            {
                if (((CylinderListItemCylinderAdapter)SelectedItem).UnderlyingCylinder.CreationMode != CylinderCreationMode.Manually)
                    return false;
            }
            else if (SelectedItem is CylinderListItemCylinderGroupedAdapter)
            {
                if (((CylinderListItemCylinderGroupedAdapter)SelectedItem).UnderlyingCylinder.CreationMode != CylinderCreationMode.Manually)
                    return false;
            }

            if (SelectedGridItems != null)
            {
                foreach (var item in SelectedGridItems)
                {
                    var cylinderListItem = (CylinderListItemAdapter)item;

                    if (cylinderListItem.ID.ItemType == CylinderListItemType.Cylinder)
                        if (((CylinderListItemCylinderAdapter)cylinderListItem).UnderlyingCylinder.CreationMode != CylinderCreationMode.Manually)
                            return false;

                    if (cylinderListItem.ID.ItemType == CylinderListItemType.CylinderGrouped)
                        if (((CylinderListItemCylinderGroupedAdapter)cylinderListItem).UnderlyingCylinder.CreationMode != CylinderCreationMode.Manually)
                            return false;
                }
            }


            return true;
        }

        /// <summary>
        /// A selection of exactly one grid row deletes SelectedItem directly through the cylinder
        /// or group actions. Any other count asks for confirmation first. With an empty grid
        /// selection the confirmation is still shown, and since both lists stay empty, SelectedItem
        /// alone is deleted.
        /// </summary>
        private void DeleteCylinderCommand_Executed(object obj)
        {
            if (!DeleteCylinderCommand_CanExecute(obj))
                return;

            if (ProgramContext.Current.IsReadOnlyMode)
            {
                MessageDialogManager.ShowReadOnlyMode();
                return;
            }

            if (SelectedGridItems.Count == 1)
            {
                if (SelectedItem is CylinderListItemCylinderAdapter)
                    ServiceLocator.Current.GetService<ICylinderActions>().DeleteCylinder((CylinderListItemCylinderAdapter)SelectedItem, true, true);
                else if (SelectedItem is CylinderListItemCylinderGroupedAdapter)
                    ServiceLocator.Current.GetService<ICylinderActions>().DeleteCylinder((CylinderListItemCylinderGroupedAdapter)SelectedItem, true, true);
                else if (SelectedItem is CylinderListItemCylinderGroupAdapter)
                    ServiceLocator.Current.GetService<ICylinderGroupActions>().DeleteCylinderGroup((CylinderListItemCylinderGroupAdapter)SelectedItem, true);
            }
            else
            {
                if (MessageDialogManager.ShowQuestion_No_Yes(LanguageManager[(int)LABELS.CYLINDERS_CYLINDER_GROUPS_CONFIRM_QUESTION]) != MessageDialogButtonType.Yes)
                    return;

                ObservableCollection<CylinderListItemAdapter> cylinderList = new ObservableCollection<CylinderListItemAdapter>();
                ObservableCollection<CylinderListItemAdapter> cylinderGroupList = new ObservableCollection<CylinderListItemAdapter>();

                for (int i = 0; i < SelectedGridItems.Count; i++)
                {
                    if (((CylinderListItemAdapter)SelectedGridItems[i]).ID.ItemType == CylinderListItemType.Cylinder)
                        cylinderList.Add((CylinderListItemCylinderAdapter)SelectedGridItems[i]);


                    if (((CylinderListItemAdapter)SelectedGridItems[i]).ID.ItemType == CylinderListItemType.CylinderGrouped)
                        cylinderList.Add((CylinderListItemCylinderGroupedAdapter)SelectedGridItems[i]);

                    if (((CylinderListItemAdapter)SelectedGridItems[i]).ID.ItemType == CylinderListItemType.CylinderGroup)
                        cylinderGroupList.Add((CylinderListItemCylinderGroupAdapter)SelectedGridItems[i]);

                }


                // The selected cylinders are deleted under a progress view that can be cancelled.
                // Groups are deleted after that, one by one.
                if (cylinderList.Count > 0)
                {

                    ServiceLocator.Current.GetService<IProgressViewActions>().ShowProgressView(ViewProgressTaskIDs.DeleteCylinderElements, LanguageManager[(int)LABELS.VIEW_PROGRESS_WAIT_PROCESS_MESSAGE], false,
                                                                                   LanguageManager[(int)LABELS.VIEW_PROGRESS_WAIT_PROCESS_DELETING_CYLINDERS],
                                                                                   delegate { ResolveDeleteCylinderOperations(cylinderList, cylinderGroupList); });
                }

                // Groups are deleted after the progress view call, one by one, with false as the
                // second argument.
                for (int i = 0; i < cylinderGroupList.Count; i++)
                {
                    if (cylinderGroupList[i].ID.ItemType == CylinderListItemType.CylinderGroup)
                        ServiceLocator.Current.GetService<ICylinderGroupActions>().DeleteCylinderGroup((CylinderListItemCylinderGroupAdapter)cylinderGroupList[i], false);

                }

                if (cylinderList.Count == 0)
                {
                    if (cylinderGroupList.Count == 0)
                    {
                        if (SelectedItem != null)
                        {
                            if (SelectedItem.ID.ItemType == CylinderListItemType.Cylinder)
                                ServiceLocator.Current.GetService<ICylinderActions>().DeleteCylinder((CylinderListItemCylinderAdapter)SelectedItem, false, true);

                            if (SelectedItem.ID.ItemType == CylinderListItemType.CylinderGrouped)
                                ServiceLocator.Current.GetService<ICylinderActions>().DeleteCylinder((CylinderListItemCylinderGroupedAdapter)SelectedItem, false, true);

                            if (SelectedItem.ID.ItemType == CylinderListItemType.CylinderGroup)
                                ServiceLocator.Current.GetService<ICylinderGroupActions>().DeleteCylinderGroup((CylinderListItemCylinderGroupAdapter)SelectedItem, false);
                        }
                    }
                }
            }

            // Shown after either path, but not when the command is refused, when the system is
            // read-only, or when the confirmation is declined.
            MessageDialogManager.ShowInformation(LanguageManager[(int)LABELS.CYLINDERS_DELETION_FINISHED]);
        }

        /// <summary>
        /// Runs as the progress view's work. Before each cylinder it checks for cancellation and
        /// moves the bar from 0 to Count. After that, each grouped cylinder whose group was not
        /// itself selected for deletion triggers a CylinderGroupUpdatedMessage. Example: deleting
        /// three cylinders of group 5 without the group sends three messages for group 5.
        /// </summary>
        private void ResolveDeleteCylinderOperations(ObservableCollection<CylinderListItemAdapter> cylinderList, ObservableCollection<CylinderListItemAdapter> cylinderGroupList)
        {
            var progressViewService = ServiceLocator.Current.GetService<IProgressViewActions>();

            progressViewService.SetProgressViewText(ViewProgressTaskIDs.DeleteCylinderElements, LanguageManager[(int)LABELS.VIEW_PROGRESS_WAIT_PROCESS_DELETING_CYLINDERS], "");
            progressViewService.SetProgressViewBarMode(ViewProgressTaskIDs.DeleteCylinderElements, true, false);

            for (int i = 0; i < cylinderList.Count; i++)
            {
                progressViewService.CancelIfNeeded(ViewProgressTaskIDs.DeleteCylinderElements);
                progressViewService.SetProgressViewProgressBarData(ViewProgressTaskIDs.DeleteCylinderElements, 0, cylinderList.Count, i);

                if (cylinderList[i].ID.ItemType == CylinderListItemType.Cylinder)
                    ServiceLocator.Current.GetService<ICylinderActions>().DeleteCylinder((CylinderListItemCylinderAdapter)cylinderList[i], false, false);

                if (cylinderList[i].ID.ItemType == CylinderListItemType.CylinderGrouped)
                    ServiceLocator.Current.GetService<ICylinderActions>().DeleteCylinder((CylinderListItemCylinderGroupedAdapter)cylinderList[i], false, false);

            }

            for (int i = 0; i < cylinderList.Count; i++)
            {
                if (cylinderList[i].ID.ItemType == CylinderListItemType.CylinderGrouped)
                {
                    var cylinderGroupID = cylinderList[i];
                    var cylinderGroup = ServiceLocator.Current.GetService<ICylinderGroupsService>().GetCylinderGroupByID(cylinderGroupID.IDSystem, ((CylinderListItemCylinderGroupedAdapter)cylinderList[i]).UnderlyingCylinder.IDCylinderGroup);


                    if (cylinderGroupList.Count(c => c.ID.ID == cylinderGroup.ID && c.Type == CylinderListItemTypeType.G) <= 0)
                    {
                        MessageManager.Send(new CylinderGroupUpdatedMessage(cylinderGroup, null));
                    }
                }
            }

            progressViewService.CloseViewProgress(ViewProgressTaskIDs.DeleteCylinderElements);
        }

        /// <summary>
        /// The parameter carries the current show-all state to the report generation through
        /// ParameterManager, and it has to be added before the report is generated.
        /// </summary>
        private void ShowReportCommand_Executed(object obj)
        {
            ParameterManager.AddParameter(new SetupReportShowAllParameter(ShowAllChecked));
            ServiceLocator.Current.GetService<IReportManager>().GenerateCylinderListReport(true);
        }

        /// <summary>
        /// Both firmware commands only show the demo dialog.
        /// </summary>
        private void ShowUpgradeFirmwareCommand_Executed(object obj)
        {
            MessageDialogManager.ShowDemo(LanguageManager[(int)LABELS.MESSAGE_DIALOG_FEATURE_DEMO]);
        }

        private void ShowCylinderFirmwareUpgradeSessionsCommand_Executed(object obj)
        {
            MessageDialogManager.ShowDemo(LanguageManager[(int)LABELS.MESSAGE_DIALOG_FEATURE_DEMO]);
        }

       

        /// <summary>
        /// Refused in the User login mode. After confirmation, positions are recomputed, the list
        /// service cache for the system is reset, and the list is reloaded without awaiting the
        /// reload.
        /// </summary>
        private void RemakeCylinderListCommand_Executed(object obj)
        {
            if (ProgramContext.Current.LoginMode == LoginMode.User)
            {
                MessageDialogManager.ShowReadOnlyMode();
                return;
            }

            if (MessageDialogManager.ShowInformation_No_Yes(LanguageManager[(int)LABELS.CYLINDERLIST_REMAKE_CONFIRM_QUESTION]) != MessageDialogButtonType.Yes)
                return;

            ServiceLocator.Current.GetService<ICylinderActions>().RemakeCylinderListPositions(false, 0);

            CylinderListService.Reset(ProgramContext.Current.System.CurrentSystem.ID, false);

            _ = RefreshDataAsync(true);
        }

        /// <summary>
        /// Refused in the User login mode. A system backup is made before the external IDs are
        /// changed.
        /// </summary>
        private void FixCylinderExternalID_Executed(object obj)
        {
            if (ProgramContext.Current.LoginMode == LoginMode.User)
            {
                MessageDialogManager.ShowReadOnlyMode();
                return;
            }

            if (MessageDialogManager.ShowInformation_No_Yes(LanguageManager[(int)LABELS.CYLINDERLIST_FIX_EXTERNAL_ID]) != MessageDialogButtonType.Yes)
                return;

            ServiceLocator.Current.GetService<IBackupActions>().DoSystemBackup(true);

            ServiceLocator.Current.GetService<ICylinderActions>().FixCylinderExternalIDs(false);
        }


        #endregion

        #region Subscribe to Message Manager

        /// <summary>
        /// Subscribes ten message handlers. UnsubscribeMessages must name the same ten, or handlers
        /// on a disposed instance stay registered.
        /// </summary>
        private void SubscribeMessages()
        {
            MessageManager.Subscribe<CylinderUpdatedMessage>(CylinderUpdatedMessageReceived);
            MessageManager.Subscribe<CylinderCreatedMessage>(CylinderCreatedMessageReceived);
            MessageManager.Subscribe<CylinderDeletedMessage>(CylinderDeletedMessageReceived);
            MessageManager.Subscribe<MultipleCylinderCreatedMessage>(MultipleCylinderCreatedMessageReceived);
            
            MessageManager.Subscribe<CylinderGroupCreatedMessage>(CylinderGroupCreatedMessageReceived);
            MessageManager.Subscribe<CylinderGroupDeletedMessage>(CylinderGroupDeletedMessageReceived);
            MessageManager.Subscribe<CylinderGroupUpdatedMessage>(CylinderGroupUpdatedMessageReceived);
            MessageManager.Subscribe<LicenseChangedMessage>(LicenseChangedMessageReceived);
            MessageManager.Subscribe<MainWindowSizeChangedMessage>(MainWindowSizeChangedMessageReceived);
            MessageManager.Subscribe<EncryptedFirmwaresChangedMessage>(EncryptedFirmwaresChangedMessageReceived);
        }

        private void UnsubscribeMessages()
        {
            MessageManager.Unsubscribe<CylinderUpdatedMessage>(CylinderUpdatedMessageReceived);
            MessageManager.Unsubscribe<CylinderCreatedMessage>(CylinderCreatedMessageReceived);
            MessageManager.Unsubscribe<CylinderDeletedMessage>(CylinderDeletedMessageReceived);
            MessageManager.Unsubscribe<MultipleCylinderCreatedMessage>(MultipleCylinderCreatedMessageReceived);
            
            MessageManager.Unsubscribe<CylinderGroupCreatedMessage>(CylinderGroupCreatedMessageReceived);
            MessageManager.Unsubscribe<CylinderGroupDeletedMessage>(CylinderGroupDeletedMessageReceived);
            MessageManager.Unsubscribe<CylinderGroupUpdatedMessage>(CylinderGroupUpdatedMessageReceived);
            MessageManager.Unsubscribe<LicenseChangedMessage>(LicenseChangedMessageReceived);
            MessageManager.Unsubscribe<MainWindowSizeChangedMessage>(MainWindowSizeChangedMessageReceived);
            MessageManager.Unsubscribe<EncryptedFirmwaresChangedMessage>(EncryptedFirmwaresChangedMessageReceived);
        }

        private void LicenseChangedMessageReceived(LicenseChangedMessage message)
        {
            SetCanHandleForeignSystems();
        }

        /// <summary>
        /// Clears the cached result and raises the change, so the bound property runs the firmware
        /// lookup again.
        /// </summary>
        private void EncryptedFirmwaresChangedMessageReceived(EncryptedFirmwaresChangedMessage message)
        {
            firmwareInformationResolved = false;
            Changed("UpdateFirwareVisible");
        }

        /// <summary>
        /// When CylinderChangedFromCylinderGroupParameter is present, the list is reloaded, the
        /// group change is applied through the service with the old and new group IDs, and the list
        /// is reloaded again. Then the updated cylinder's non-group row is reselected. Clearing
        /// SelectedItem first makes both change notifications fire even when the same row ends up
        /// selected.
        /// </summary>
        private async void CylinderUpdatedMessageReceived(CylinderUpdatedMessage message)
        {
            if (ParameterManager.ExistsParameter<CylinderChangedFromCylinderGroupParameter>())
            {
                var parameter = ParameterManager.GetParameter<CylinderChangedFromCylinderGroupParameter>();

                await RefreshDataAsync();

                CylinderListService.SetDataMode(DataItems, CylinderListDataMode.Normal);

                CylinderListService.UpdateCylinderFromCylinderGroup(parameter.IDOldCylinderGroup, parameter.IDNewCylinderGroup, ProgramContext.Current.System.CurrentSystem.ID);

                await RefreshDataAsync();

                SearchContext.SetSourceData(DataItems);

                Changed("DataItems");

                for (int i = 0; i < DataItems.Count; i++)
                {
                    if (DataItems[i].ID.ID == message.Cylinder.ID && DataItems[i].ID.ItemType != CylinderListItemType.CylinderGroup)
                    {
                        SelectedItem = null;
                        Changed("SelectedItem");
                        SelectedItem = DataItems[i];
                        Changed("SelectedItem");
                        break;
                    }
                }
            }
            else
            {
                // In the other path only the matching row is replaced, with a new adapter of the
                // same kind. A reload is then started without awaiting it, and the current search
                // text is applied again.
                for (int i = 0; i < DataItems.Count; i++)
                {
                    if (DataItems[i].ID.ID == message.Cylinder.ID && DataItems[i].ID.ItemType == CylinderListItemType.Cylinder)
                    {
                        DataItems[i] = new CylinderListItemCylinderAdapter(message.Cylinder);
                        break;
                    }

                    if (DataItems[i].ID.ID == message.Cylinder.ID && DataItems[i].ID.ItemType == CylinderListItemType.CylinderGrouped)
                    {
                        DataItems[i] = new CylinderListItemCylinderGroupedAdapter(message.Cylinder);
                        break;
                    }
                }

                _ = RefreshDataAsync(true);

                SearchContext.SetSourceData(DataItems);

                Changed("DataItems");

                SearchContext.Search(SearchTextLabel);


            }
        }

        /// <summary>
        /// Sets the service to Normal mode with the current rows before the new cylinder is added,
        /// and selects the same adapter instance that was handed to the service.
        /// </summary>
        private void CylinderCreatedMessageReceived(CylinderCreatedMessage message)
        {
            var cylinderListItemAux = new CylinderListItemCylinderAdapter(message.Cylinder);

            CylinderListService.SetDataMode(DataItems, CylinderListDataMode.Normal);

            CylinderListService.CreateCylinder(cylinderListItemAux);

            SearchContext.SetSourceData(DataItems);

            Changed("DataItems");

            SelectedItem = cylinderListItemAux;

        }

        /// <summary>
        /// After the removal, selects the last row in list order whose Position is at or above the
        /// deleted cylinder's Position. Example: rows at 1, 2, 4 and 6 after deleting 5 select the
        /// row at 4. When no row qualifies, the selection is cleared.
        /// </summary>
        private void CylinderDeletedMessageReceived(CylinderDeletedMessage message)
        {
            CylinderListService.SetDataMode(DataItems, CylinderListDataMode.Normal);

            CylinderListService.DeleteCylinder(message.Cylinder);

            SearchContext.SetSourceData(DataItems);

            Changed("DataItems");

            CylinderListItemAdapter item = null;

            for (int i = 0; i < DataItems.Count; i++)
                if (DataItems[i].Position <= message.Cylinder.Position)
                    item = DataItems[i];

            SelectedItem = item;
        }

        /// <summary>
        /// The service returns one adapter, which is then selected. When that adapter is a grouped
        /// cylinder, its group's row is also updated through the service.
        /// </summary>
        private void MultipleCylinderCreatedMessageReceived(MultipleCylinderCreatedMessage message)
        {
            CylinderListService.SetDataMode(DataItems, CylinderListDataMode.Normal);

            var auxCylinder = CylinderListService.CreateMultipleCylinder(message.Cylinders);

            if (auxCylinder is CylinderListItemCylinderGroupedAdapter)
            {
                var cylinderItemGrouped = (DataItems.First(c => c.ID.ID == auxCylinder.UnderlyingCylinder.IDCylinderGroup && c.Type == CylinderListItemTypeType.G));
                CylinderListService.UpdateCylinderGroup((CylinderListItemCylinderGroupAdapter)cylinderItemGrouped);
            }

            SearchContext.SetSourceData(DataItems);

            Changed("DataItems");

            SelectedItem = auxCylinder;

        }

        /// <summary>
        /// Resets the cylinder and group caches for the system, adds and selects the new group row,
        /// and resets the list service. The list is then fetched again on the dispatcher, and the
        /// selection ends up cleared.
        /// </summary>
        private void CylinderGroupCreatedMessageReceived(CylinderGroupCreatedMessage message)
        {
            CylindersService.Reset(message.CylinderGroup.IDSystem, false);
            CylinderGroupsService.Reset(message.CylinderGroup.IDSystem, false);
            CylinderGroupsService.Reset(message.CylinderGroup.IDSystem, false);

            var auxCylinderGroup = new CylinderListItemCylinderGroupAdapter(message.CylinderGroup);

            CylinderListService.SetDataMode(DataItems, CylinderListDataMode.Normal);

            CylinderListService.CreateCylinderGroup(auxCylinderGroup);

            
            SearchContext.SetSourceData(DataItems);
            CylinderListService.Reset(message.CylinderGroup.IDSystem, true);


            Changed("DataItems");

            SelectedItem = DataItems.Single(c => c.Type == auxCylinderGroup.Type && c.ID.ID == auxCylinderGroup.ID.ID);

            Application.Current.Dispatcher.Invoke(() =>
            {
                var aux = CylinderListService.GetCylinderListBySystem(ProgramContext.Current.System.CurrentSystem.ID, ShowAllChecked, false);

                DataItems = aux;
            });

            SelectedItem = null;
        }

        /// <summary>
        /// Same flow as a deleted cylinder: remove through the service, then select the last row at
        /// or above the deleted group's Position, or none.
        /// </summary>
        private void CylinderGroupDeletedMessageReceived(CylinderGroupDeletedMessage message)
        {
            CylinderListService.SetDataMode(DataItems, CylinderListDataMode.Normal);

            CylinderListService.DeleteCylinderGroup(message.CylinderGroup);

            SearchContext.SetSourceData(DataItems);

            Changed("DataItems");

            CylinderListItemAdapter item = null;

            for (int i = 0; i < DataItems.Count; i++)
                if (DataItems[i].Position <= message.CylinderGroup.Position)
                    item = DataItems[i];

            SelectedItem = item;
        }

        /// <summary>
        /// Records which groups are Opened before the update. After UpdateCylinderGroup it reopens
        /// each of them by ID through OpenNode, except the updated group itself. Finally the
        /// updated group row is selected.
        /// </summary>
        private void CylinderGroupUpdatedMessageReceived(CylinderGroupUpdatedMessage message)
        {
            List<CylinderListItemCylinderGroupAdapter> opened = new List<CylinderListItemCylinderGroupAdapter>();

            foreach (var item in DataItems)
            {
                if (item is CylinderListItemCylinderGroupAdapter)
                {
                    if (item.NodeState == ListNodeState.Opened)
                        opened.Add((CylinderListItemCylinderGroupAdapter)item);

                }
            }

            CylindersService.Reset(message.CylinderGroup.IDSystem, false);
            CylinderGroupsService.Reset(message.CylinderGroup.IDSystem, false);
            CylinderGroupsService.Reset(message.CylinderGroup.IDSystem, false);

            var auxCylinderGroup = new CylinderListItemCylinderGroupAdapter(message.CylinderGroup);

            CylinderListService.SetDataMode(DataItems, CylinderListDataMode.Normal);
            CylinderListService.UpdateCylinderGroup(auxCylinderGroup);

            foreach (var cylinderGroup in opened)
            {
                if (cylinderGroup.ID.ID != message.CylinderGroup.ID)
                    CylinderListService.OpenNode((CylinderListItemCylinderGroupAdapter)DataItems.First(c => c.ID.ID == cylinderGroup.ID.ID && c.ID.ItemType == CylinderListItemType.CylinderGroup));
            }

            SearchContext.SetSourceData(DataItems);

            Changed("DataItems");

            SelectedItem = DataItems.Single(c => c.Type == auxCylinderGroup.Type && c.ID.ID == auxCylinderGroup.ID.ID);
        }

        private void MainWindowSizeChangedMessageReceived(MainWindowSizeChangedMessage message)
        {
            // Acts only on the main window and only while the list slot shows the cylinder list
            // fragment. Reading UpdateFirwareVisible below may run the firmware lookup the first
            // time.
            if (message.Window is ElvoTor.Views.General.ViewMain)
            {
                if (FragmentManager.GetSlot(FRAGMENTS.SLOT_LIST).CurrentFragment.FragmentType == Types.Fragments.FragmentType.CylinderList)
                {
                    // The width below which the screen switches to the compact layout depends on
                    // the language ID, with 70 added by default. For example, with Italian and
                    // a MinResolution of 1000, the threshold is 1180.
                    int diference = Themes.Utils.MainButtonsMinWidth.MinResolution + 70;

                    if (LanguageManager.IDLanguage == LanguageManager.GermanId)
                        diference = Themes.Utils.MainButtonsMinWidth.MinResolution + 270;

                    if (LanguageManager.IDLanguage == LanguageManager.ItalianId)
                        diference = Themes.Utils.MainButtonsMinWidth.MinResolution + 180;

                    if (LanguageManager.IDLanguage == LanguageManager.SpanishId || LanguageManager.IDLanguage == LanguageManager.PortugueseId)
                        diference = Themes.Utils.MainButtonsMinWidth.MinResolution + 170;

                    if (LanguageManager.IDLanguage == LanguageManager.RussianId || LanguageManager.IDLanguage == LanguageManager.TurkishId)
                        diference = Themes.Utils.MainButtonsMinWidth.MinResolution + 130;

                    // The threshold drops by 100 when the firmware button is hidden. Example:
                    // German with a MinResolution of 1000 gives 1270, which becomes 1170, so a
                    // window 1150 wide uses the compact layout.
                    if (!UpdateFirwareVisible)
                        diference -= 100;

                    // Both the shared flag and the local flag are set, so Activated on another
                    // visit picks up the value decided here.
                    if (message.Size.Width < diference)
                    {
                        ProgramContext.Current.UI.IsLowResolution = true;
                        IsLowResolution = true;
                    }
                    else
                    {
                        ProgramContext.Current.UI.IsLowResolution = false;
                        IsLowResolution = false;
                    }

                    Changed("IsLowResolution");
                }
            }
        }
        #endregion
    }
}
