/*
 * Backs the key list screen: a tree for the current system in which key lines hold mechanical keys
 * and key groups, and key groups hold electronic keys. Rows are loaded through the key list
 * service on a background task, while the collection is fetched and assigned on the dispatcher.
 * Each search first rebuilds the full tree into _sourceItems, and the matches then get their
 * parent rows put back in front of them. Created, updated and deleted messages patch DataItems in
 * place or reload it, then point the search at the new list. Commands toggle the stock filter,
 * open or close nodes and create or delete manual keys, and a detector handler opens the nodes of
 * an inserted electronic key and selects it. DeferredConstructor must run before use: it creates
 * the commands, reads the show-all filter before the first load and makes the subscriptions that
 * Dispose removes.
 */
using ElvoTor.Actions.Interfaces;
using ElvoTor.CLIQApi.Interfaces;
using ElvoTor.CLIQApi.Types;
using ElvoTor.Commands;
using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.DataModel.Lists.KeyList;
using ElvoTor.Managers.License.Interfaces;
using ElvoTor.Managers.Notifications.Interfaces;
using ElvoTor.Managers.Parameters.Interfaces;
using ElvoTor.Managers.Reports.Interfaces;
using ElvoTor.Messages.Configuration;
using ElvoTor.Messages.KeyLines;
using ElvoTor.Messages.List;
using ElvoTor.Messages.Lockchart;
using ElvoTor.Messages.Systems;
using ElvoTor.Messages.Windows;
using ElvoTor.Parameters.ContextMenu;
using ElvoTor.Parameters.HandOutIn;
using ElvoTor.Parameters.Keys;
using ElvoTor.Parameters.Lockchart;
using ElvoTor.Services.Interfaces;
using ElvoTor.Themes.Utils;
using ElvoTor.Types.EncryptedFirmwares;
using ElvoTor.Types.Keys;
using ElvoTor.Types.Lists;
using ElvoTor.Types.Login;
using ElvoTor.Types.UI;
using ElvoTor.Types.UserRights;
using ElvoTor.UIModel.Columns;
using ElvoTor.UIModel.Lockchart;
using ElvoTor.UIModel.ViewProgressTasks;
using ElvoTor.Utils.Commands;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.Keys;
using ElvoTor.Utils.Limits;
using ElvoTor.Utils.Search;
using ElvoTor.ViewModels.Bases;
using ElvoTor.Views.DST;
using ElvoTor.Views.General;
using ElvoTor.Views.Keys;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace ElvoTor.ViewModels.Fragments.Keys
{
    /// <summary>
    /// The base class gets the KeyList column section. The overrides OnBeforeSearch, OnSearchDone
    /// and OnResetSearch decide which rows a search works over and how its matches are shown.
    /// </summary>
    public class ViewModelFragmentKeyList : ViewModelSearchable<KeyListItemAdapter>
    {
        /// <summary>
        /// The rows the view binds to, in tree order: a key line is followed by its child rows when
        /// its node is open. Reloads and filtered searches replace this collection wholesale, so
        /// the handlers below re-read DataItems each time rather than keeping an old reference.
        /// </summary>
        private ObservableCollection<KeyListItemAdapter> _dataItems;
        private KeyListItemAdapter _selectedItem;
        /// <summary>
        /// The complete, unfiltered tree that OnBeforeSearch rebuilds before each search.
        /// AddParentNode takes missing parent rows from it, and KeyDetected checks it to tell a
        /// hidden key from one that is absent. It stays null until OnBeforeSearch first runs.
        /// </summary>
        private ObservableCollection<KeyListItemAdapter> _sourceItems;
        private IKeyListService _keyListService;
        private IKeyLinesService _keyLinesService;
        private IMechanicalKeysService _mechanicalKeysService;
        private IKeyGroupsService _keyGroupsService;
        private IElectronicKeysService _electronicKeysService;
        private IEncryptedFirmwaresService _encryptedFirmwaresService;
        private IUserConfigurationService _userConfigurationService;
        /// <summary>
        /// Copy of the last search's IsEmpty flag. When it is set, the search is given no source
        /// list and RefreshFilteredDataItems reloads the full list instead of showing matches.
        /// </summary>
        private bool _emptyData;
        private bool _canHandleForeignSystems;
        private System.Timers.Timer _timer;
        private KeyDetector _keyDetector;
        private KeyDetectorStatus _lastDetectorStatus;
        private bool _scanCancelled;
        /// <summary>
        /// Set by OnResetSearch while its reload runs. While it is set, OnBeforeSearch withholds
        /// the source list and RefreshFilteredDataItems does not apply its matches; it turns the
        /// next reload into a forced one and clears the flag.
        /// </summary>
        private bool _isValidSystemCard;
        /// <summary>
        /// Loop flag for KeyDetected: DataItems keeps being rescanned while nodes on the detected
        /// key's path are still being opened.
        /// </summary>
        private bool _changingNode;
        /// <summary>
        /// Set by ShowOnlyStockKeys. The next RefreshDataItems treats it as a request to force a
        /// reload and clears it only after a load succeeds.
        /// </summary>
        private bool _isInvalidCardMessageShowed;
        /// <summary>
        /// Defaults to showing every key, but GetSettings overwrites it from the user configuration
        /// before the first load. When false, only keys that are InStock or HandedOut are listed.
        /// </summary>
        private bool _showAllChecked = true;
        private bool _updateDSTVisible;
        private bool _updateFirmwareVisible;
        /// <summary>
        /// Cache flag for UpdateFirwareVisible. The firmware lookups run on the first read and
        /// again only after an EncryptedFirmwaresChangedMessage clears this flag.
        /// </summary>
        private bool _updateFirmwareVisibleFetched;
        private bool _isLowResolution;

        public ICommand ShowNewKeyLineCommand { get; private set; }
        public ICommand ShowNewMechanicalKeyCommand { get; private set; }
        public ICommand ShowNewMultipleMechanicalKeyCommand { get; private set; }
        public ICommand DeleteKeyCommand { get; private set; }
        public ICommand ShowUpdateDSTCommand { get; private set; }
        public ICommand ShowAllCommand { get; private set; }
        public ICommand ShowReportCommand { get; private set; }
        public ICommand OpenCloseNodesCommand { get; private set; }
        public ICommand OpenNodesCommand { get; private set; }
        public ICommand CloseNodesCommand { get; private set; }
        public ICommand ShowUpgradeFirmwareCommand { get; private set; }


        /// <summary>
        /// Only hands the column section to the base. Commands, settings and message subscriptions
        /// exist only after DeferredConstructor has run.
        /// </summary>
        public ViewModelFragmentKeyList()
            : base(ColumnsSection.KeyList)
        {

        }

        public override void DeferredConstructor()
        {
            IsLowResolution = false;

            CreateCommands();

            // Must come before the first load, because RefreshDataItems reads ShowAllChecked to
            // choose which keys the service returns.
            GetSettings();

            // The load runs on a background task and is not awaited here, so the following lines
            // run while it may still be in progress.
            var refreshTask = RefreshDataItems(false);

            GetCanHandleForeignSystems();

            DeclareMessages();

            SearchContext.SetSourceData(DataItems);
            OpenScanningTimers();

            // The DST button shows only when the configuration lets users set DST; an
            // UpdateDSTChangedMessage can change this later.
            UpdateDSTVisible = ServiceLocator.Current.GetService<IConfigurationService>().Configuration.DateTimeSettings.AllowUserToConfigureDST;
        }

        public override void Dispose()
        {
            // Undoes the subscriptions made in DeclareMessages before the base is disposed and the
            // list reference is dropped.
            UndeclareMessages();
            base.Dispose();
            DataItems = null;
        }

        /// <summary>
        /// Read-only to the view. Only GetSettings and ShowOnlyStockKeys change it, and
        /// ShowOnlyStockKeys also stores the new value in the user configuration.
        /// </summary>
        public bool ShowAllChecked
        {
            get { return _showAllChecked; }
        }

        public bool IsLowResolution
        {
            get
            {
                return _isLowResolution;
            }
            set
            {
                _isLowResolution = value;
            }
        }

        /// <summary>
        /// Every assignment raises a change notification, even when the same item is assigned
        /// again.
        /// </summary>
        public KeyListItemAdapter SelectedItem
        {
            get
            {
                if (_selectedItem == null) return null;
                return _selectedItem;
            }
            set
            {
                _selectedItem = value;
                Changed(() => SelectedItem);
            }
        }

        /// <summary>
        /// Created on first use and then reused, so every detection call goes to the same detector
        /// instance.
        /// </summary>
        public KeyDetector KeyDetector
        {
            get
            {
                if (_keyDetector == null)
                {
                    _keyDetector = new KeyDetector();
                }

                return _keyDetector;
            }
        }
        
        public ObservableCollection<KeyListItemAdapter> DataItems
        {
            get { return _dataItems; }
            set { _dataItems = value; }
        }
        /// <summary>
        /// Resolved from the service locator on first read and cached in its field; the other
        /// service properties below follow the same pattern.
        /// </summary>
        public IKeyListService KeyListService
        {
            get
            {
                if (_keyListService == null) _keyListService = ServiceLocator.Current.GetService<IKeyListService>();
                return _keyListService;
            }
        }


        IKeyLinesService KeyLinesService
        {
            get
            {
                if (_keyLinesService == null) _keyLinesService = ServiceLocator.Current.GetService<IKeyLinesService>();
                return _keyLinesService;
            }
        }
        IMechanicalKeysService MechanicalKeysService
        {
            get
            {
                if (_mechanicalKeysService == null) _mechanicalKeysService = ServiceLocator.Current.GetService<IMechanicalKeysService>();
                return _mechanicalKeysService;
            }
        }
        IKeyGroupsService KeyGroupsService
        {
            get
            {
                if (_keyGroupsService == null) _keyGroupsService = ServiceLocator.Current.GetService<IKeyGroupsService>();
                return _keyGroupsService;
            }
        }
        IElectronicKeysService ElectronicKeysService
        {
            get
            {
                if (_electronicKeysService == null) _electronicKeysService = ServiceLocator.Current.GetService<IElectronicKeysService>();
                return _electronicKeysService;
            }
        }
        public IEncryptedFirmwaresService EncryptedFirmwaresService
        {
            get
            {
                if (_encryptedFirmwaresService == null) _encryptedFirmwaresService = ServiceLocator.Current.GetService<IEncryptedFirmwaresService>();
                return _encryptedFirmwaresService;
            }
        }

        IUserConfigurationService UserConfigurationService
        {
            get
            {
                if (_userConfigurationService == null) _userConfigurationService = ServiceLocator.Current.GetService<IUserConfigurationService>();
                return _userConfigurationService;
            }
        }

        public bool CanHandleForeignSystems
        {
            get
            {
                return _canHandleForeignSystems;
            }
            set
            {
                _canHandleForeignSystems = value;
                Changed(() => CanHandleForeignSystems);
            }
        }

        public bool UpdateDSTVisible
        {
            get
            {
                return _updateDSTVisible;
            }
            set
            {
                if (_updateDSTVisible == value) return;

                _updateDSTVisible = value;
                Changed(() => UpdateDSTVisible);
            }
        }
        /// <summary>
        /// Computed once and cached. It is true only when the current system has both a Key and a
        /// Downloader encrypted firmware; for example, a Key firmware without a Downloader firmware
        /// gives false. The lookup uses whichever system is current at the first read after the
        /// cache is cleared.
        /// </summary>
        public bool UpdateFirwareVisible
        {
            get
            {
                if (!_updateFirmwareVisibleFetched)
                {
                    var encryptedFirmwareKey = EncryptedFirmwaresService.GetEncryptedFirmwareByType(ProgramContext.Current.System.CurrentSystem.ID, EncryptedFirmwareType.Key);
                    var encryptedFirmwareDownloader = EncryptedFirmwaresService.GetEncryptedFirmwareByType(ProgramContext.Current.System.CurrentSystem.ID, EncryptedFirmwareType.Downloader);

                    if (encryptedFirmwareKey == null || encryptedFirmwareDownloader == null) _updateFirmwareVisible = false;
                    else _updateFirmwareVisible = true;

                    _updateFirmwareVisibleFetched = true;

                }

                return _updateFirmwareVisible;

            }
        }

        /// <summary>
        /// Asks the user-rights actions on every read with no caching, so a change of rights is
        /// picked up the next time the property is read. PrintKeyListEnabled below works the same
        /// way.
        /// </summary>
        public bool CreateManuallyKeysEnabled
        {
            get
            {
                return ServiceLocator.Current.GetService<IUserRightsActions>().CheckEditUserRight(UserRightItemType.SelfCreatedKeys, false);
            }
        }

        public bool PrintKeyListEnabled
        {
            get
            {
                return ServiceLocator.Current.GetService<IUserRightsActions>().CheckEditUserRight(UserRightItemType.PrintKeyList, false);
            }
        }

        /// <summary>
        /// Clears the key being edited, then reloads only if the key list service has no data yet.
        /// Dispatcher.Invoke returns the Task produced by RefreshDataItems, so the await waits for
        /// the background load before the loaded message is sent with true.
        /// </summary>
        public override async void Refresh()
        {
            ProgramContext.Current.Lockchart.KeyBeingEdited = null;

            OpenScanningTimers();

            // When data is already loaded the method stops here, so this path sends no
            // ListDataLoadedMessage and raises no DST change notice.
            if (KeyListService.DataLoaded) return;

            await Task.Delay(5);

            await Application.Current.Dispatcher.Invoke(() => RefreshDataItems(false));

            await Task.Delay(10);

            MessageManager.Send(new ListDataLoadedMessage(ListEntityType.KeyList, true));

            Changed(() => UpdateDSTVisible);
        }

        /// <summary>
        /// Acts on two pending requests held in the parameter manager, a context card to show and a
        /// key to hand in. It then works out again whether the layout needs low-resolution mode.
        /// </summary>
        public override void Activated()
        {
            if (ParameterManager.ExistsParameter<ShowContextMenuParameter>())
            {
                var parameter = ParameterManager.GetParameter<ShowContextMenuParameter>();
                ParameterManager.AddParameter(parameter);

                new ShowContextCardCommand().Execute(parameter.Element);
            }

            if (ParameterManager.ExistsParameter<SetupHandInParameter>())
            {
                ServiceLocator.Current.GetService<IHandInActions>().HandInKey(ParameterManager.GetParameter<SetupHandInParameter>().Element);
            }

            if (Application.Current.Windows[0] != null)
            {
                if (Application.Current.Windows[0] is ViewMain)
                {
                    // The threshold is MinResolution plus 125, or plus 255 for Portuguese.
                    // Example: a main window 200 wider than MinResolution counts as low resolution
                    // in Portuguese (200 < 255) but not in other languages (200 >= 125).
                    var minimumWidth = MainButtonsMinWidth.MinResolution + 125;

                    if (LanguageManager.IDLanguage == LanguageManager.PortugueseId) minimumWidth = MainButtonsMinWidth.MinResolution + 255;
                    if (Application.Current.Windows[0].RenderSize.Width < minimumWidth) ProgramContext.Current.UI.IsLowResolution = true;
                    else ProgramContext.Current.UI.IsLowResolution = false;

                    IsLowResolution = ProgramContext.Current.UI.IsLowResolution;
                    Changed(() => IsLowResolution);
                }
            }

            // Runs on every path. When the first window is not the main view, the local flag just
            // takes the shared value without recomputing it.
            IsLowResolution = ProgramContext.Current.UI.IsLowResolution;
            Changed(() => IsLowResolution);
        }

        public override bool TransitionAllowed()
        {
            return base.TransitionAllowed();
        }
        /// <summary>
        /// Matches come back without their parent rows; RefreshFilteredDataItems puts the parents
        /// back so each match sits under its line and group.
        /// </summary>
        public override void OnSearchDone(SearchDoneEventArgs<KeyListItemAdapter> e)
        {
            RefreshFilteredDataItems(e.FilteredData);
        }

        /// <summary>
        /// Rebuilds the whole tree from the services rather than from DataItems, so the search
        /// covers every row even when nodes are closed or a filtered list is showing.
        /// </summary>
        public override void OnBeforeSearch(BeforeSearchEventArgs<KeyListItemAdapter> e)
        {
            if (ParameterManager.ExistsParameter<ScannedKeyAlreadyShowMessageFilterParameter>())
            {
                var parameter = ParameterManager.GetParameter<ScannedKeyAlreadyShowMessageFilterParameter>();

            }

            // Row order: each key line, then its mechanical keys, then each key group directly
            // followed by that group's electronic keys.
            ObservableCollection<KeyListItemAdapter> tempdata = new ObservableCollection<KeyListItemAdapter>();
            foreach (KeyLine keyLine in KeyLinesService.GetKeyLinesBySystem(ProgramContext.Current.System.CurrentSystem.ID))
            {
                tempdata.Add(new KeyListItemKeyLineAdapter(keyLine));

                if (keyLine.MechanicalKeyQty > 0)
                {
                    foreach (MechanicalKey mechanicalKey in MechanicalKeysService.GetMechanicalKeysByKeyLine(keyLine))
                    {

                        // With show-all off, only InStock and HandedOut keys are kept. For
                        // example, three mechanical keys with the statuses InStock, Lost and
                        // HandedOut give two rows. Key groups themselves are added without any
                        // status check; only their keys are filtered.
                        if (!ShowAllChecked)
                        {
                            if (mechanicalKey.Status == KeyStatus.InStock || mechanicalKey.Status == KeyStatus.HandedOut)
                            {
                                tempdata.Add(new KeyListItemMechanicalKeyAdapter(mechanicalKey));
                            }
                        }
                        else
                        {
                            tempdata.Add(new KeyListItemMechanicalKeyAdapter(mechanicalKey));
                        }
                    }
                }
                if (keyLine.KeyGroupQty > 0)
                {
                    foreach (KeyGroup keyGroup in KeyGroupsService.GetKeyGroupsByKeyLine(keyLine))
                    {
                        tempdata.Add(new KeyListItemKeyGroupAdapter(keyGroup));

                        if (keyGroup.ElectronicKeyQty > 0)
                        {
                            foreach (ElectronicKey electronicKey in ElectronicKeysService.GetElectronicKeysByKeyGroup(keyGroup))
                            {
                                if (!ShowAllChecked)
                                {
                                    if (electronicKey.Status == KeyStatus.InStock || electronicKey.Status == KeyStatus.HandedOut)
                                    {
                                        tempdata.Add(new KeyListItemElectronicKeyAdapter(electronicKey));
                                    }
                                }
                                else
                                {
                                    tempdata.Add(new KeyListItemElectronicKeyAdapter(electronicKey));
                                }
                            }
                        }
                    }
                }
            }

            // Kept for AddParentNode and KeyDetected, which need rows that the shown list may
            // lack.
            _sourceItems = tempdata;
            _emptyData = e.IsEmpty;


            // The search gets this tree only when no reset reload is running and the IsEmpty flag
            // is off. Otherwise it gets null, and RefreshFilteredDataItems reloads the list
            // afterwards.
            if (!_isValidSystemCard && !_emptyData)
            {
                e.SourceData = _sourceItems;
            }

            if (_isValidSystemCard || _emptyData)
            {
                e.SourceData = null;
            }
        }

        public override async void OnResetSearch()
        {
            // Setting this flag makes OnBeforeSearch null the source data while the reset reload
            // runs. It is cleared once that reload is done.
            _isValidSystemCard = true;

            // The method returns to its caller at this first await, so the reload starts after the
            // caller has moved on.
            await Task.Delay(5);

            // Invoke with an async lambda returns that lambda's Task. Awaiting it waits until the
            // reload and the new search source are both in place before the flag is cleared.
            await Application.Current.Dispatcher.Invoke(async () =>
            {
                await RefreshDataItems(true);
                SearchContext.SetSourceData(DataItems);
            });

            _isValidSystemCard = false;

            await Task.Delay(10);
            
            Changed(() => DataItems);
        }
        /// <summary>
        /// Only the type column refuses copy and paste; the status column and every other column
        /// allow it.
        /// </summary>
        public override bool CanCopyPaste(Columns field)
        {
            switch (field)
            {
                case Columns.KeyList_Type:
                    return false;
                case Columns.KeyList_Status:
                    return true;
                default:
                    return true;
            }
        }

        #region Utils

        /// <summary>
        /// Loads the list on a thread-pool task and returns that task. Any exception is caught
        /// inside and shown as a read error, so the task completes normally even when loading
        /// fails. The collection itself is fetched and assigned on the dispatcher thread because
        /// the view binds to it.
        /// </summary>
        Task RefreshDataItems(bool forceReload = false)
        {
            var task = Task.Run(() =>
            {
                try
                {

                    // A pending request from ShowOnlyStockKeys turns any call into a forced
                    // reload. The flag is cleared only after the load succeeds, so a failed load
                    // leaves the request in place.
                    if (_isInvalidCardMessageShowed)
                    {
                        forceReload = true;
                    }

                    IsLowResolution = ProgramContext.Current.UI.IsLowResolution;
                    Changed(() => IsLowResolution);

                    // When the service already holds data, a ListDataLoadedMessage with false goes
                    // out before the reload; Refresh sends the one with true after its own load.
                    if (KeyListService.DataLoaded)
                    {
                        MessageManager.Send(new ListDataLoadedMessage(ListEntityType.KeyList, false));
                    }

                    CloseScanningTimers();

                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        var dataItems = KeyListService.GetKeyListBySystem(ProgramContext.Current.System.CurrentSystem.ID, ShowAllChecked, forceReload);
                        DataItems = dataItems;
                    });

                    // Marks the new list as the normal, unfiltered mode because it comes straight
                    // from the service.
                    KeyListService.SetDataMode(DataItems, KeyListDataMode.Normal);

                    _isInvalidCardMessageShowed = false;

                    OpenScanningTimers();
                }
                catch (Exception)
                {
                    MessageDialogManager.ShowError(LanguageManager[Properties.Resources.ERROR_DURING_READ_PROCEDURE]);
                }
            });

            return task;
        }

        /// <summary>
        /// The license decides whether foreign systems can be managed; this runs again on every
        /// LicenseChangedMessage.
        /// </summary>
        private void GetCanHandleForeignSystems()
        {
            CanHandleForeignSystems = ServiceLocator.Current.GetService<ICLIQLicenseManager>().IsForeignSystemsManagementLicensed();
        }

        /// <summary>
        /// Builds the shown list from the search matches, adding each match's missing parent rows
        /// just before it. Example: a lone match on electronic key E in group G of line L gives [L,
        /// G, E] with L and G opened. A second match E2 in G then adds only E2, because both
        /// parents are already present.
        /// </summary>
        private async void RefreshFilteredDataItems(ObservableCollection<KeyListItemAdapter> filteredData)
        {
            ObservableCollection<KeyListItemAdapter> dataItems = new ObservableCollection<KeyListItemAdapter>();

            for (int i = 0; i < filteredData.Count; i++)
            {
                if (filteredData[i].ID.ItemType == KeyListItemType.KeyLine)
                {
                    // A matched key line or group is reset to node state None unless the IsEmpty
                    // flag is set. If a later child match needs that row, AddParentNode switches
                    // it to Opened.
                    if (!_emptyData) filteredData[i].NodeState = ListNodeState.None;
                    dataItems.Add(filteredData[i]);
                }

                if (filteredData[i].ID.ItemType == KeyListItemType.MechanicalKey)
                {
                    var mechanicalKey = (KeyListItemMechanicalKeyAdapter)filteredData[i];
                    AddParentNode(KeyListItemType.KeyLine, mechanicalKey.UnderlyingMechanicalKey.IDKeyLine, dataItems);
                    dataItems.Add(filteredData[i]);
                }

                if (filteredData[i].ID.ItemType == KeyListItemType.KeyGroup)
                {
                    var keyGroup = (KeyListItemKeyGroupAdapter)filteredData[i];
                    AddParentNode(KeyListItemType.KeyLine, keyGroup.UnderlyingKeyGroup.IDKeyLine, dataItems);
                    if (!_emptyData) filteredData[i].NodeState = ListNodeState.None;
                    dataItems.Add(filteredData[i]);
                }

                if (filteredData[i].ID.ItemType == KeyListItemType.ElectronicKey)
                {
                    var electronicKey = (KeyListItemElectronicKeyAdapter)filteredData[i];
                    AddParentNode(KeyListItemType.KeyLine, electronicKey.UnderlyingElectronicKey.IDKeyLine, dataItems);
                    AddParentNode(KeyListItemType.KeyGroup, electronicKey.UnderlyingElectronicKey.IDKeyGroup, dataItems);
                    dataItems.Add(filteredData[i]);
                }
            }

            // Matches are applied only when no reset reload is running and the IsEmpty flag is
            // off; the service is then told the list is filtered.
            if (!_isValidSystemCard && !_emptyData)
            {
                DataItems = dataItems;
                KeyListService.SetDataMode(DataItems, KeyListDataMode.Filtered);
            }

            // A reset in progress is ended here, and the forced reload it asks for is used only by
            // the IsEmpty reload below.
            bool forceReload = false;
            if (_isValidSystemCard)
            {
                forceReload = true;
                _isValidSystemCard = false;
            }

            // When the IsEmpty flag is set, the full list is reloaded instead of the matches being
            // shown. The awaited Task comes back through Dispatcher.Invoke, so the change notice
            // below follows the load.
            if (_emptyData)
            {
                await Task.Delay(5);

                await Application.Current.Dispatcher.Invoke(() => RefreshDataItems(forceReload));

                await Task.Delay(10);
            }

            Changed(() => DataItems);
        }

        /// <summary>
        /// Makes sure the parent row with the given type and ID is in dataItems and marked Opened,
        /// matching rows on both type and ID. A parent already present is opened in place. A
        /// missing parent is taken from _sourceItems, opened and appended, so it lands just before
        /// the child the caller adds next. A parent found in neither list is skipped.
        /// </summary>
        private void AddParentNode(KeyListItemType itemType, int id, ObservableCollection<KeyListItemAdapter> dataItems)
        {
            bool notFound = true;

            for (int i = 0; i < dataItems.Count; i++)
            {
                if (dataItems[i].ID.ItemType == itemType)
                {
                    if (dataItems[i].ID.ID == id)
                    {
                        notFound = false;
                        break;
                    }
                }
            }

            if (notFound)
            {
                for (int i = 0; i < _sourceItems.Count; i++)
                {
                    if (_sourceItems[i].ID.ItemType == itemType)
                    {
                        if (_sourceItems[i].ID.ID == id)
                        {
                            _sourceItems[i].NodeState = ListNodeState.Opened;
                            dataItems.Add(_sourceItems[i]);
                            return;
                        }
                    }
                }
            }
            else
            {
                // Only a parent not yet Opened is changed; finding it already opened ends the scan
                // with nothing changed.
                for (int i = 0; i < dataItems.Count; i++)
                {
                    if (dataItems[i].ID.ItemType == itemType)
                    {
                        if (dataItems[i].ID.ID == id)
                        {
                            if (dataItems[i].NodeState == ListNodeState.Opened) break;

                            dataItems[i].NodeState = ListNodeState.Opened;
                            return;
                        }
                    }
                }
            }
        }

        #endregion

        #region Declarations

        /// <summary>
        /// Three commands have CanExecute checks: new mechanical key, new multiple mechanical keys
        /// and delete. Their actions repeat the same check, so calling Execute directly is still
        /// guarded.
        /// </summary>
        private void CreateCommands()
        {
            ShowNewKeyLineCommand = new RelayCommand(ShowNewKeyLineCommandAction);
            ShowNewMechanicalKeyCommand = new RelayCommand(ShowNewMechanicalKeyCommandAction, ShowNewMechanicalKeyCommandCanExecuteAction);
            ShowNewMultipleMechanicalKeyCommand = new RelayCommand(ShowNewMultipleMechanicalKeyCommandAction, ShowNewMultipleMechanicalKeyCommandCanExecuteAction);
            DeleteKeyCommand = new RelayCommand(DeleteKeyCommandAction, DeleteKeyCommandCanExecuteAction);
            ShowUpdateDSTCommand = new RelayCommand(UpdateDST);
            ShowReportCommand = new RelayCommand(PrintKeyListAction);
            // ShowAllCommand switches between all keys and stock-only keys through
            // ShowOnlyStockKeys.
            ShowAllCommand = new RelayCommand(ShowOnlyStockKeys);
            OpenCloseNodesCommand = new RelayCommand(OpenCloseNodesCommandAction);
            OpenNodesCommand = new RelayCommand(OpenNodesCommandAction);
            CloseNodesCommand = new RelayCommand(CloseNodesCommandAction);
            ShowUpgradeFirmwareCommand = new RelayCommand(ShowUpgradeFirmwareCommandAction);

        }

        /// <summary>
        /// Reads the stored show-all choice; ShowOnlyStockKeys writes it back.
        /// </summary>
        private void GetSettings()
        {
            _showAllChecked = UserConfigurationService.UserConfiguration.Lists.KeyListShowAll;
        }

        /// <summary>
        /// A toggle that looks only at key lines: if none is Opened, every node is opened;
        /// otherwise all are closed. Example: three lines with one of them opened are all closed,
        /// while three closed lines are all opened.
        /// </summary>
        private void OpenCloseNodesCommandAction(object obj)
        {
            bool allClosed = true;

            for (int i = 0; i < DataItems.Count; i++)
            {
                if (DataItems[i].ID.ItemType == KeyListItemType.KeyLine)
                {
                    if (((KeyListItemKeyLineAdapter)DataItems[i]).NodeState == ListNodeState.Opened)
                    {
                        allClosed = false;
                        break;
                    }
                }
            }

            if (allClosed)
            {
                OpenNodesCommandAction(obj);
                return;
            }

            CloseNodesCommandAction(obj);
            return;
        }
        
        /// <summary>
        /// Notifications and scanning are paused around the work and resumed afterwards. With fewer
        /// than 15000 mechanical plus electronic keys in the system, the nodes open directly; from
        /// 15000 up, the work runs under a progress view. Example: 9000 + 6000 = 15000 takes the
        /// progress-view path.
        /// </summary>
        private void OpenNodesCommandAction(object obj)
        {
            ServiceLocator.Current.GetService<INotificationsManager>().Stop();
            CloseScanningTimers();

            int systemID = ProgramContext.Current.System.CurrentSystem.ID;

            int totalObjects = MechanicalKeysService.GetMechanicalKeysBySystem(systemID).Count + ElectronicKeysService.GetElectronicKeysBySystem(systemID).Count;

            if (totalObjects < 15000)
            {
                OpenNodesCommandActionRun();
            }
            else
            {
                ServiceLocator.Current.GetService<IProgressViewActions>().ShowProgressView(ViewProgressTaskIDs.OpenNodes,
                                                                                            LanguageManager[Properties.Resources.TITLE_OPEN_NODES_PROGRESS],
                                                                                            false,
                                                                                            LanguageManager[Properties.Resources.TITLE_PROGRESS],
                                                                                            () => OpenNodesMethod(),
                                                                                            true);
            }

            ServiceLocator.Current.GetService<INotificationsManager>().Start();
            OpenScanningTimers();
        }

        /// <summary>
        /// Count is read again on every pass. If clicking a node adds its child rows after it,
        /// those rows, key groups included, are reached by the same loop and opened too.
        /// </summary>
        private void OpenNodesCommandActionRun()
        {
            for (int i = 0; i < DataItems.Count; i++)
            {
                if (DataItems[i].ID.ItemType == KeyListItemType.KeyLine)
                {
                    if (((KeyListItemKeyLineAdapter)DataItems[i]).NodeState == ListNodeState.Closed)
                    {
                        ((KeyListItemKeyLineAdapter)DataItems[i]).ClickNodeCommand.Execute(null);
                    }
                }
                if (DataItems[i].ID.ItemType == KeyListItemType.KeyGroup)
                {
                    if (((KeyListItemKeyGroupAdapter)DataItems[i]).NodeState == ListNodeState.Closed)
                    {
                        ((KeyListItemKeyGroupAdapter)DataItems[i]).ClickNodeCommand.Execute(null);
                    }
                }
            }
            Changed(() => DataItems);
        }

        /// <summary>
        /// The progress total is the key lines in the list plus every key group of the system, and
        /// the system ID is taken from the first row, so the list must not be empty. Example: 4
        /// lines and 10 groups set the bar to 14, and the first step reads 1 of 14.
        /// </summary>
        private void OpenNodesMethod()
        {
            List<KeyListItemAdapter> items = DataItems.ToList();
            int totalNodes = items.FindAll(x => x.ID.ItemType == KeyListItemType.KeyLine).Count + KeyGroupsService.GetKeyGroupsBySystem(DataItems[0].IDSystem).Count;

            int page = 0;

            IProgressViewActions progressViewActions = ServiceLocator.Current.GetService<IProgressViewActions>();
            progressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.OpenNodes, 0, totalNodes, 0);

            string text = "{0}\r\n{1} of {2}";

            // Each key line or key group reached advances the counter by one, whether or not it
            // needed opening.
            for (int i = 0; i < DataItems.Count; i++)
            {
                if (DataItems[i].ID.ItemType == KeyListItemType.KeyLine)
                {
                    page++;
                    progressViewActions.SetProgressViewText(ViewProgressTaskIDs.OpenNodes, string.Format(text, LanguageManager[Properties.Resources.TITLE_PROGRESS], page, totalNodes), "");

                    if (((KeyListItemKeyLineAdapter)DataItems[i]).NodeState == ListNodeState.Closed)
                    {
                        ((KeyListItemKeyLineAdapter)DataItems[i]).ClickNodeCommand.Execute(null);
                    }
                }
                if (DataItems[i].ID.ItemType == KeyListItemType.KeyGroup)
                {
                    page++;
                    progressViewActions.SetProgressViewText(ViewProgressTaskIDs.OpenNodes, string.Format(text, LanguageManager[Properties.Resources.TITLE_PROGRESS], page, totalNodes), "");

                    if (((KeyListItemKeyGroupAdapter)DataItems[i]).NodeState == ListNodeState.Closed)
                    {
                        ((KeyListItemKeyGroupAdapter)DataItems[i]).ClickNodeCommand.Execute(null);
                    }
                }
            }

            Changed(() => DataItems);

            progressViewActions.CloseViewProgress(ViewProgressTaskIDs.OpenNodes);
        }

        /// <summary>
        /// Uses the same pause, 15000-key threshold and progress-view pattern as
        /// OpenNodesCommandAction, but closes nodes instead.
        /// </summary>
        private void CloseNodesCommandAction(object obj)
        {
            IProgressViewActions progressViewActions = ServiceLocator.Current.GetService<IProgressViewActions>();

            ServiceLocator.Current.GetService<INotificationsManager>().Stop();
            CloseScanningTimers();

            int systemID = ProgramContext.Current.System.CurrentSystem.ID;

            int totalObjects = MechanicalKeysService.GetMechanicalKeysBySystem(systemID).Count + ElectronicKeysService.GetElectronicKeysBySystem(systemID).Count;

            if (totalObjects < 15000)
            {
                CloseNodesCommandActionRun();
            }
            else
            {
                progressViewActions.ShowProgressView(ViewProgressTaskIDs.CloseNodes,
                                                        LanguageManager[Properties.Resources.TITLE_CLOSE_NODES_PROGRESS],
                                                        false,
                                                        LanguageManager[Properties.Resources.TITLE_PROGRESS],
                                                        () => CloseNodesMethod(),
                                                        true);

            }
            
            ServiceLocator.Current.GetService<INotificationsManager>().Start();
            OpenScanningTimers();
        }

        /// <summary>
        /// Only opened key lines are clicked; key group rows are not touched here.
        /// </summary>
        private void CloseNodesCommandActionRun()
        {
            for (int i = 0; i < DataItems.Count; i++)
            {
                if (DataItems[i].ID.ItemType == KeyListItemType.KeyLine)
                {
                    if (((KeyListItemKeyLineAdapter)DataItems[i]).NodeState == ListNodeState.Opened)
                    {
                        ((KeyListItemKeyLineAdapter)DataItems[i]).ClickNodeCommand.Execute(null);
                        Changed(() => DataItems);
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the list from its key lines alone, each marked Closed, instead of clicking
        /// every node. It then gives the service the Normal mode and a copy of the rows. Example: a
        /// list of 5 lines and 40 child rows ends with just the 5 lines.
        /// </summary>
        private async void CloseNodesMethod()
        {
            List<KeyListItemAdapter> items = DataItems.ToList<KeyListItemAdapter>().FindAll(x => x.ID.ItemType == KeyListItemType.KeyLine);

            List<KeyListItemAdapter> dataItems = new List<KeyListItemAdapter>(items);

            IProgressViewActions progressViewActions = ServiceLocator.Current.GetService<IProgressViewActions>();

            progressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.CloseNodes, 0, dataItems.Count, 0);

            string text = "{0}\r\n{1} of {2}";

            DataItems.Clear();

            // Because the method is async void, it returns to its caller at this await. The rest,
            // including closing the progress view, runs afterwards.
            await Task.Delay(1);

            for (int i = 0; i < dataItems.Count; i++)
            {
                progressViewActions.SetProgressViewText(ViewProgressTaskIDs.CloseNodes, string.Format(text, LanguageManager[Properties.Resources.TITLE_PROGRESS], i + 1, dataItems.Count), "");

                dataItems[i].NodeState = ListNodeState.Closed;

                DataItems.Add(dataItems[i]);
            }

            KeyListService.SetDataMode(DataItems, KeyListDataMode.Normal);

            KeyListService.SetItems(new ObservableCollection<KeyListItemAdapter>(DataItems));

            progressViewActions.CloseViewProgress(ViewProgressTaskIDs.CloseNodes);

            Changed(() => DataItems);
        }

        /// <summary>
        /// show all != only in stock
        /// </summary>
        /// <param name="obj"></param>
        private async void ShowOnlyStockKeys(object obj)
        {
            // Flips the filter, stores it for this system and user, and sets the force-reload
            // request that RefreshDataItems consumes. After the reload, the search source is
            // pointed at the new list.
            _showAllChecked = !ShowAllChecked;
            _isInvalidCardMessageShowed = true;
            UserConfigurationService.UserConfiguration.Lists.KeyListShowAll = _showAllChecked;
            UserConfigurationService.UpdateUserConfiguration(ProgramContext.Current.System.CurrentSystem.ID, ProgramContext.Current.Authentication.AuthenticatedUser.ID, UserConfigurationService.UserConfiguration);
            Changed(() => ShowAllChecked);

            await Task.Delay(5);

            await Application.Current.Dispatcher.Invoke(async () =>
            {
                await RefreshDataItems(true);
                SearchContext.SetSourceData(DataItems);
            });

            await Task.Delay(10);
        }

        private void PrintKeyListAction(object obj)
        {
            ServiceLocator.Current.GetService<IReportManager>().GenerateKeyListReport(true);
        }

        /// <summary>
        /// Scanning is paused while the modal DST dialog is open and resumed in finally, even if
        /// showing the dialog throws.
        /// </summary>
        private void UpdateDST(object obj)
        {
            try
            {
                CloseScanningTimers();

                ViewDSTCard view = ViewManager.ShowViewDialog<ViewDSTCard>(Properties.Resources.TITLE_MANAGE_DST);
            }
            finally
            {
                OpenScanningTimers();
            }

        }
        private void ShowUpgradeFirmwareCommandAction(object obj)
        {

            try
            {
                MessageDialogManager.ShowDemo(LanguageManager[Properties.Resources.TITLE_MANAGE_DST]);
            }
            finally
            {
                OpenScanningTimers();
            }

        }
        /// <summary>
        /// In read-only mode a notice is shown instead of the dialog; the finally still resumes
        /// scanning after that early return.
        /// </summary>
        private void ShowNewKeyLineCommandAction(object obj)
        {
            try
            {
                CloseScanningTimers();

                if (ProgramContext.Current.IsReadOnlyMode)
                {
                    MessageDialogManager.ShowReadOnlyMode();
                    return;
                }

                ViewManager.ShowViewDialog<ViewNewKeyLineCard>(Properties.Resources.TITLE_NEW_BUTTON);
            }
            finally
            {
                OpenScanningTimers();
            }
        }

        /// <summary>
        /// Enabled only when the selection is a manually created key line; any other row, or no
        /// selection, disables it.
        /// </summary>
        private bool ShowNewMechanicalKeyCommandCanExecuteAction(object obj)
        {
            if (SelectedItem == null) return false;
            if (SelectedItem.ID.ItemType != KeyListItemType.KeyLine) return false;
            if (((KeyListItemKeyLineAdapter)SelectedItem).UnderlyingKeyLine.CreationMode != KeyCreationMode.Manually) return false;

            return true;
        }

        private void ShowNewMechanicalKeyCommandAction(object obj)
        {
            try
            {
                CloseScanningTimers();

                if (!ShowNewMechanicalKeyCommandCanExecuteAction(obj)) return;

                if (ProgramContext.Current.IsReadOnlyMode)
                {
                    MessageDialogManager.ShowReadOnlyMode();
                    return;
                }

                // Checks that the current system has room for at least one more mechanical key
                // before the dialog opens.
                if (!ApplicationLimits.Current.CanCreateAmmountOfMechanicalKeys(ProgramContext.Current.System.CurrentSystem.ID, 1))
                {
                    MessageDialogManager.ShowInformation(LanguageManager[Properties.Resources.TITLE_MECHANICAL_KEY_LIMIT_REACHED]);

                    return;
                }

                // The key line ID reaches the dialog through the parameter manager, so it must be
                // added before the dialog is shown.
                ParameterManager.AddParameter(new SetupNewMechanicalKeyParameter(((KeyListItemKeyLineAdapter)SelectedItem).UnderlyingKeyLine.ID));
                ViewManager.ShowViewDialog<ViewNewMechanicalKeyCard>(Properties.Resources.TITLE_NEW_MECHANICAL_KEY);
            }
            finally
            {
                OpenScanningTimers();
            }
        }

        private bool ShowNewMultipleMechanicalKeyCommandCanExecuteAction(object obj)
        {
            if (SelectedItem == null) return false;
            if (SelectedItem.ID.ItemType != KeyListItemType.KeyLine) return false;
            if (((KeyListItemKeyLineAdapter)SelectedItem).UnderlyingKeyLine.CreationMode != KeyCreationMode.Manually) return false;

            return true;
        }

        /// <summary>
        /// Same checks as the single-key action: the limit test asks for room for one key, and the
        /// dialog receives the key line ID the same way.
        /// </summary>
        private void ShowNewMultipleMechanicalKeyCommandAction(object obj)
        {
            try
            {
                CloseScanningTimers();

                if (!ShowNewMultipleMechanicalKeyCommandCanExecuteAction(obj)) return;

                if (ProgramContext.Current.IsReadOnlyMode)
                {
                    MessageDialogManager.ShowReadOnlyMode();
                    return;
                }

                if (!ApplicationLimits.Current.CanCreateAmmountOfMechanicalKeys(ProgramContext.Current.System.CurrentSystem.ID, 1))
                {
                    MessageDialogManager.ShowInformation(LanguageManager[Properties.Resources.TITLE_MECHANICAL_KEY_LIMIT_REACHED]);

                    return;
                }

                ParameterManager.AddParameter(new SetupNewMechanicalKeyParameter(((KeyListItemKeyLineAdapter)SelectedItem).UnderlyingKeyLine.ID));
                ViewManager.ShowViewDialog<ViewNewMultipleMechanicalKeyCard>(Properties.Resources.TITLE_NEW_MULTIPLE_MECHANICAL_KEY);
            }
            finally
            {
                OpenScanningTimers();
            }
        }

        /// <summary>
        /// Allows deleting a manually created key line or mechanical key. Key groups, electronic
        /// keys and rows created any other way are refused.
        /// </summary>
        private bool DeleteKeyCommandCanExecuteAction(object obj)
        {
            if (SelectedItem == null) return false;
            if (SelectedItem.ID.ItemType != KeyListItemType.KeyLine && SelectedItem.ID.ItemType != KeyListItemType.MechanicalKey) return false;

            if (SelectedItem.ID.ItemType == KeyListItemType.KeyLine)
            {
                if (((KeyListItemKeyLineAdapter)SelectedItem).UnderlyingKeyLine.CreationMode != KeyCreationMode.Manually) return false;
            }

            if (SelectedItem.ID.ItemType == KeyListItemType.MechanicalKey)
            {
                if (((KeyListItemMechanicalKeyAdapter)SelectedItem).UnderlyingMechanicalKey.CreationMode != KeyCreationMode.Manually) return false;
            }

            return true;
        }

        private void DeleteKeyCommandAction(object obj)
        {
            try
            {
                CloseScanningTimers();

                if (!DeleteKeyCommandCanExecuteAction(obj)) return;

                // Read-only mode blocks deletion unless the login mode is Support.
                if (ProgramContext.Current.IsReadOnlyMode)
                {
                    if (ProgramContext.Current.LoginMode != LoginMode.Support)
                    {
                        MessageDialogManager.ShowReadOnlyMode();
                        return;
                    }
                }

                // No row is removed here; DataItems changes in the deleted-message handlers.
                if (SelectedItem.ID.ItemType == KeyListItemType.KeyLine)
                {
                    ServiceLocator.Current.GetService<IKeyLineActions>().DeleteKeyLine((KeyListItemKeyLineAdapter)SelectedItem);

                    return;
                }


                if (SelectedItem.ID.ItemType == KeyListItemType.MechanicalKey)
                {
                    ServiceLocator.Current.GetService<IMechanicalKeyActions>().DeleteMechanicalKey((KeyListItemMechanicalKeyAdapter)SelectedItem);
                }
            }
            finally
            {
                OpenScanningTimers();
            }
        }

        /// <summary>
        /// Each handler subscribed here has a matching unsubscribe in UndeclareMessages. A new
        /// subscription needs a line there too, or it stays subscribed after Dispose.
        /// </summary>
        private void DeclareMessages()
        {
            MessageManager.Subscribe<KeyLineUpdatedMessage>(OnKeyLineUpdatedMessageReceived);
            MessageManager.Subscribe<KeyGroupUpdatedMessage>(OnKeyGroupUpdatedMessageReceived);
            MessageManager.Subscribe<MechanicalKeyUpdatedMessage>(OnMechanicalKeyUpdatedMessageReceived);
            MessageManager.Subscribe<ElectronicKeyUpdatedMessage>(OnElectronicKeyUpdatedMessageReceived);

            MessageManager.Subscribe<KeyLineCreatedMessage>(OnKeyLineCreatedMessageReceived);
            MessageManager.Subscribe<MechanicalKeyCreatedMessage>(OnMechanicalKeyCreatedMessageReceived);
            MessageManager.Subscribe<MultipleMechanicalKeyCreatedMessage>(OnMultipleMechanicalKeyCreatedMessageReceived);

            MessageManager.Subscribe<KeyLineDeletedMessage>(OnKeyLineDeletedMessageReceived);
            MessageManager.Subscribe<MechanicalKeyDeletedMessage>(OnMechanicalKeyDeletedMessageReceived);
            MessageManager.Subscribe<ElectronicKeyDeletedMessage>(OnElectronicKeyDeletedMessageReceived);

            MessageManager.Subscribe<PauseKeyListKeyDetectorRequestMessage>(OnPauseKeyListKeyDetectorReceived);
            
            MessageManager.Subscribe<ResumeKeyListKeyDetectorRequestMessage>(OnResumeKeyListKeyDetectorReceived);

            MessageManager.Subscribe<LicenseChangedMessage>(OnLicenseChangedMessageReceived);

            MessageManager.Subscribe<MainWindowSizeChangedMessage>(OnMainWindowSizeChangedMessageReceived);

            MessageManager.Subscribe<EncryptedFirmwaresChangedMessage>(OnEncryptedFirmwaresChangedMessageReceived);

            MessageManager.Subscribe<UpdateDSTChangedMessage>(OnDSTChangedMessageReceived);

        }

        private void UndeclareMessages()
        {
            MessageManager.Unsubscribe<KeyLineUpdatedMessage>(OnKeyLineUpdatedMessageReceived);
            MessageManager.Unsubscribe<KeyGroupUpdatedMessage>(OnKeyGroupUpdatedMessageReceived);
            MessageManager.Unsubscribe<MechanicalKeyUpdatedMessage>(OnMechanicalKeyUpdatedMessageReceived);
            MessageManager.Unsubscribe<ElectronicKeyUpdatedMessage>(OnElectronicKeyUpdatedMessageReceived);

            MessageManager.Unsubscribe<KeyLineCreatedMessage>(OnKeyLineCreatedMessageReceived);
            MessageManager.Unsubscribe<MechanicalKeyCreatedMessage>(OnMechanicalKeyCreatedMessageReceived);
            MessageManager.Unsubscribe<MultipleMechanicalKeyCreatedMessage>(OnMultipleMechanicalKeyCreatedMessageReceived);

            MessageManager.Unsubscribe<KeyLineDeletedMessage>(OnKeyLineDeletedMessageReceived);
            MessageManager.Unsubscribe<MechanicalKeyDeletedMessage>(OnMechanicalKeyDeletedMessageReceived);
            MessageManager.Unsubscribe<ElectronicKeyDeletedMessage>(OnElectronicKeyDeletedMessageReceived);

            MessageManager.Unsubscribe<PauseKeyListKeyDetectorRequestMessage>(OnPauseKeyListKeyDetectorReceived);
            MessageManager.Unsubscribe<ResumeKeyListKeyDetectorRequestMessage>(OnResumeKeyListKeyDetectorReceived);

            MessageManager.Unsubscribe<LicenseChangedMessage>(OnLicenseChangedMessageReceived);

            MessageManager.Unsubscribe<MainWindowSizeChangedMessage>(OnMainWindowSizeChangedMessageReceived);
            MessageManager.Unsubscribe<EncryptedFirmwaresChangedMessage>(OnEncryptedFirmwaresChangedMessageReceived);

            MessageManager.Unsubscribe<UpdateDSTChangedMessage>(OnDSTChangedMessageReceived);

        }

        /// <summary>
        /// Clears the cache so the next read of UpdateFirwareVisible looks the firmwares up again.
        /// </summary>
        private void OnEncryptedFirmwaresChangedMessageReceived(EncryptedFirmwaresChangedMessage obj)
        {
            _updateFirmwareVisibleFetched = false;
            Changed(() => UpdateFirwareVisible);
        }


        private void OnDSTChangedMessageReceived(UpdateDSTChangedMessage obj)
        {
            UpdateDSTVisible = obj.UpdateDSTEnabled;
        }

        /// <summary>
        /// Works out low-resolution mode again, but only for the main window and only while the key
        /// list fragment is shown. The threshold is MinResolution plus 150, raised per language
        /// (German 365, Italian 315, Portuguese and both Spanish 280, Russian and Turkish 205). It
        /// is lowered by 100 when the firmware button is hidden. Example: German without the
        /// firmware button gives MinResolution + 265.
        /// </summary>
        private void OnMainWindowSizeChangedMessageReceived(MainWindowSizeChangedMessage obj)
        {
            if (obj.Window is ViewMain)
            {
                if (FragmentManager.GetSlot(FragmentSlot.ApplicationNavigation).CurrentFragment.FragmentType == Types.Fragments.FragmentType.KeyList)
                {
                    var minimumWidth = MainButtonsMinWidth.MinResolution + 150;

                    if (LanguageManager.IDLanguage == LanguageManager.GermanId) minimumWidth = MainButtonsMinWidth.MinResolution + 365;
                    if (LanguageManager.IDLanguage == LanguageManager.ItalianId) minimumWidth = MainButtonsMinWidth.MinResolution + 315;
                    if (LanguageManager.IDLanguage == LanguageManager.PortugueseId || LanguageManager.IDLanguage == LanguageManager.SpanishId ||LanguageManager.IDLanguage == LanguageManager.SpanishMexicoId) minimumWidth = MainButtonsMinWidth.MinResolution + 280;
                    if (LanguageManager.IDLanguage == LanguageManager.RussianId || LanguageManager.IDLanguage == LanguageManager.TurkishId) minimumWidth = MainButtonsMinWidth.MinResolution + 205;

                    if(!UpdateFirwareVisible)
                    {
                        minimumWidth -= 100;
                    }

                    if (obj.Size.Width < minimumWidth)
                    {
                        ProgramContext.Current.UI.IsLowResolution = true;
                        IsLowResolution = true;
                    }
                    else
                    {
                        ProgramContext.Current.UI.IsLowResolution = false;
                        IsLowResolution = false;
                    }
                    
                    Changed(() => IsLowResolution);
                }
            }
        }

        private void OnLicenseChangedMessageReceived(LicenseChangedMessage obj)
        {
            GetCanHandleForeignSystems();
        }

        /// <summary>
        /// OnKeyLineCreatedMessageReceived
        /// </summary>
        /// <param name="obj"></param>
        private void OnKeyLineCreatedMessageReceived(KeyLineCreatedMessage obj)
        {
            // The handlers below share an order: set Normal mode, let the service change the rows,
            // then point the search source at DataItems and raise the change notice.
            var item = new KeyListItemKeyLineAdapter(obj.KeyLine);
            KeyListService.SetDataMode(DataItems, KeyListDataMode.Normal);
            KeyListService.CreateKeyLine(item);

            SearchContext.SetSourceData(DataItems);

            Changed(() => DataItems);
            SelectedItem = item;
        }
        /// <summary>
        /// OnKeyLineDeletedMessageReceived
        /// </summary>
        /// <param name="obj"></param>
        private void OnKeyLineDeletedMessageReceived(KeyLineDeletedMessage obj)
        {
            KeyListService.SetDataMode(DataItems, KeyListDataMode.Normal);
            KeyListService.DeleteKeyLine(obj.KeyLine);
            
            SearchContext.SetSourceData(DataItems);

            Changed(() => DataItems);
        }
        /// <summary>
        /// OnKeyLineUpdatedMessageReceived
        /// </summary>
        /// <param name="obj"></param>
        private void OnKeyLineUpdatedMessageReceived(KeyLineUpdatedMessage obj)
        {
            ServiceLocator.Current.GetService<IKeyLinesService>().Reset(ProgramContext.Current.System.CurrentSystem.ID, true);  // porque é preciso ir buscar os dados actualizados do contexto    
            KeyListService.SetDataMode(DataItems, KeyListDataMode.Normal);

            // Matches on both ID and item type, so a row of another type with the same number is
            // left alone. The new adapter keeps the old node state, so an expanded line stays
            // expanded.
            for (int i = 0; i < DataItems.Count; i++)
            {
                if (DataItems[i].ID.ID == obj.KeyLine.ID)
                {
                    if (DataItems[i].ID.ItemType == KeyListItemType.KeyLine)
                    {
                        ListNodeState state = DataItems[i].NodeState;

                        DataItems[i] = new KeyListItemKeyLineAdapter(obj.KeyLine);
                        
                        DataItems[i].NodeState = state;
                        SelectedItem = DataItems[i];
                        break;
                    }
                }

            }

            SearchContext.SetSourceData(DataItems);

            Changed(() => DataItems);
        }

        private void OnKeyGroupUpdatedMessageReceived(KeyGroupUpdatedMessage obj)
        {
            ServiceLocator.Current.GetService<IKeyGroupsService>().Reset(ProgramContext.Current.System.CurrentSystem.ID, true);  // porque é preciso ir buscar os dados actualizados do contexto    
            KeyListService.SetDataMode(DataItems, KeyListDataMode.Normal);

            for (int i = 0; i < DataItems.Count; i++)
            {
                if (DataItems[i].ID.ID == obj.KeyGroup.ID)
                {
                    if (DataItems[i].ID.ItemType == KeyListItemType.KeyGroup)
                    {
                        // The node state is carried over to the new adapter, as for key lines.
                        ListNodeState state = DataItems[i].NodeState;

                        DataItems[i] = new KeyListItemKeyGroupAdapter(obj.KeyGroup);
                        
                        DataItems[i].NodeState = state;
                        SelectedItem = DataItems[i];
                        break;
                    }
                }

            }

            SearchContext.SetSourceData(DataItems);

            Changed(() => DataItems);
        }
        /// <summary>
        /// OnMechanicalKeyCreatedMessageReceived
        /// </summary>
        /// <param name="obj"></param>
        private async void OnMechanicalKeyCreatedMessageReceived(MechanicalKeyCreatedMessage obj)
        {
            // Inserts the key, reloads, selects the new row, then resets the key list service for
            // the key's system and runs OnResetSearch, which reloads once more with force.
            KeyListService.SetDataMode(DataItems, KeyListDataMode.Normal);
            MechanicalKey mechanicalKeyUnderlying = obj.MechanicalKey;

            var mechanicalKey = new KeyListItemMechanicalKeyAdapter(mechanicalKeyUnderlying);
            KeyListService.CreateMechanicalKey(mechanicalKey);

            // RefreshDataItems is awaited, so the selection loop below runs over the reloaded
            // list.
            await RefreshDataItems();

            SearchContext.SetSourceData(DataItems);

            Changed(() => DataItems);

            for (int i = 0; i < DataItems.Count; i++)
            {
                if (DataItems[i].ID.ID == obj.MechanicalKey.ID)
                {
                    if (DataItems[i].ID.ItemType == KeyListItemType.MechanicalKey)
                    {
                        SelectedItem = DataItems[i];
                        break;
                    }
                }
            }

            KeyListService.Reset(mechanicalKey.IDSystem, true);
            OnResetSearch();
        }
        /// <summary>
        /// OnMechanicalKeyUpdatedMessageReceived
        /// </summary>
        /// <param name="obj"></param>
        private async void OnMechanicalKeyUpdatedMessageReceived(MechanicalKeyUpdatedMessage obj)
        {
            ServiceLocator.Current.GetService<IMechanicalKeysService>().Reset(ProgramContext.Current.System.CurrentSystem.ID, true);
            

            // This parameter means the key moved to another key line. The list is reloaded, the
            // service moves the key from the old line to the new one, and the list is reloaded
            // again.
            if (ParameterManager.ExistsParameter<MechanicalKeyChangedFromKeyLineParameter>())
            {
                var parameter = ParameterManager.GetParameter<MechanicalKeyChangedFromKeyLineParameter>();

                await RefreshDataItems();

                KeyListService.SetDataMode(DataItems, KeyListDataMode.Normal);
                KeyListService.UpdateMechanicalKeyFromKeyLine(parameter.IDOldKeyLine, parameter.IDNewKeyLine);

                await RefreshDataItems();

                SearchContext.SetSourceData(DataItems);
                Changed(() => DataItems);

                for (int i = 0; i < DataItems.Count; i++)
                {
                    if (DataItems[i].ID.ID == obj.MechanicalKey.ID)
                    {
                        if (DataItems[i].ID.ItemType == KeyListItemType.MechanicalKey)
                        {
                            SelectedItem = null;
                            Changed(() => SelectedItem);

                            SelectedItem = DataItems[i];
                            Changed(() => SelectedItem);

                            break;
                        }
                    }
                }
                
            }
            else
            {
                // Without the parameter the key stays on its line, so its row is swapped for a new
                // adapter in place with no reload.
                KeyListService.SetDataMode(DataItems, KeyListDataMode.Normal);

                for (int i = 0; i < DataItems.Count; i++)
                {
                    if (DataItems[i].ID.ID == obj.MechanicalKey.ID)
                    {
                        if (DataItems[i].ID.ItemType == KeyListItemType.MechanicalKey)
                        {
                            DataItems[i] = new KeyListItemMechanicalKeyAdapter(obj.MechanicalKey);
                            SelectedItem = DataItems[i];
                            break;
                        }
                    }

                }

                SearchContext.SetSourceData(DataItems);
                Changed(() => DataItems);

            }
        }
        /// <summary>
        /// OnMechanicalKeyDeletedMessageReceived
        /// </summary>
        /// <param name="obj"></param>
        private async void OnMechanicalKeyDeletedMessageReceived(MechanicalKeyDeletedMessage obj)
        {
            // Removes the key through the service and then reloads the whole list.
            KeyListService.SetDataMode(DataItems, KeyListDataMode.Normal);
            KeyListService.DeleteMechanicalKey(obj.MechanicalKey);

            await RefreshDataItems();

            SearchContext.SetSourceData(DataItems);
            Changed(() => DataItems);
        }
        /// <summary>
        /// OnMultipleMechanicalKeyCreatedMessageReceived
        /// </summary>
        /// <param name="obj"></param>
        private async void OnMultipleMechanicalKeyCreatedMessageReceived(MultipleMechanicalKeyCreatedMessage obj)
        {
            KeyListService.SetDataMode(DataItems, KeyListDataMode.Normal);
            // Only the last key of the batch is inserted through the service and later selected.
            // The batch must hold at least one key, because Count - 1 is the index used.
            MechanicalKey mechanicalKeyUnderlying = obj.MechanicalKeys[obj.MechanicalKeys.Count - 1];
            var mechanicalKey = new KeyListItemMechanicalKeyAdapter(mechanicalKeyUnderlying);
            KeyListService.CreateMechanicalKey(mechanicalKey);

            await RefreshDataItems();

            SearchContext.SetSourceData(DataItems);
            Changed(() => DataItems);

            for (int i = 0; i < DataItems.Count; i++)
            {
                if (DataItems[i].ID.ID == mechanicalKey.ID.ID)
                {
                    if (DataItems[i].ID.ItemType == KeyListItemType.MechanicalKey)
                    {
                        SelectedItem = DataItems[i];
                        break;
                    }
                }
            }
        }
        /// <summary>
        /// OnElectronicKeyUpdatedMessageReceived
        /// </summary>
        /// <param name="obj"></param>
        private async void OnElectronicKeyUpdatedMessageReceived(ElectronicKeyUpdatedMessage obj)
        {
            ServiceLocator.Current.GetService<IElectronicKeysService>().Reset(ProgramContext.Current.System.CurrentSystem.ID, true);  // porque é preciso ir buscar os dados actualizados do contexto    
            KeyListService.SetDataMode(DataItems, KeyListDataMode.Normal);

            // Electronic key rows carry no node state, so the row is simply replaced and selected.
            for (int i = 0; i < DataItems.Count; i++)
            {
                if (DataItems[i].ID.ID == obj.ElectronicKey.ID)
                {
                    if (DataItems[i].ID.ItemType == KeyListItemType.ElectronicKey)
                    {
                        DataItems[i] = new KeyListItemElectronicKeyAdapter(obj.ElectronicKey);
                        SelectedItem = DataItems[i];
                        break;
                    }
                }

            }
            SearchContext.SetSourceData(DataItems);
            Changed(() => DataItems);
        }
        /// <summary>
        /// OnElectronicKeyDeletedMessageReceived
        /// </summary>
        /// <param name="obj"></param>
        private async void OnElectronicKeyDeletedMessageReceived(ElectronicKeyDeletedMessage obj)
        {
            // Follows the mechanical key deletion pattern: removal through the service, then a
            // reload.
            KeyListService.SetDataMode(DataItems, KeyListDataMode.Normal);
            KeyListService.DeleteElectronicKey(obj.ElectronicKey);

            await RefreshDataItems();
            
            SearchContext.SetSourceData(DataItems);
            Changed(() => DataItems);
        }

        /// <summary>
        /// Lets other parts of the program pause and resume scanning through messages.
        /// </summary>
        private void OnPauseKeyListKeyDetectorReceived(PauseKeyListKeyDetectorRequestMessage obj)
        {
            CloseScanningTimers();
        }

        private void OnResumeKeyListKeyDetectorReceived(ResumeKeyListKeyDetectorRequestMessage obj)
        {
            OpenScanningTimers();
        }

        #endregion

        #region Keyboard - Cylinder - Scanning

        /// <summary>
        /// A one-second timer whose Elapsed event runs _timer_Elapsed.
        /// </summary>
        private void ConfigureScanningKeyTimers()
        {
            _timer = new System.Timers.Timer();
            _timer.Interval = 1000;
            _timer.Elapsed += _timer_Elapsed;
        }

        /// <summary>
        /// A System.Timers.Timer with no synchronizing object raises Elapsed on a thread-pool
        /// thread, so detection runs there and only the reaction to the result is moved onto the
        /// dispatcher. Nothing is done while a dynamic key is being programmed automatically.
        /// </summary>
        private void _timer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {            
            if (ProgramContext.Current.Lockchart.ProgrammingDynamicKeyAutomatically)
            {
                return;
            }

            KeyDetectorResult result = KeyDetector.Detect();

            Application.Current.Dispatcher.Invoke(() =>
            {
                
                switch (result.Status)
                {

                    case KeyDetectorStatus.KeyInserted:

                        // A key that stays inserted is handled once: further KeyInserted results
                        // are ignored until a different status is recorded.
                        if (_lastDetectorStatus == KeyDetectorStatus.KeyInserted)
                        {
                            break;
                        }

                        KeyDetected(result.CurrentKey);
                        _lastDetectorStatus = KeyDetectorStatus.KeyInserted;

                        AuthenticateWithkeyDetected(false); // only "time" is necessary
                        break;

                    case KeyDetectorStatus.KeyChanged:
                        if (!_scanCancelled)
                        {
                            KeyDetected(result.CurrentKey);

                        }
                        
                        AuthenticateWithkeyDetected(false); // only "time" is necessary
                        CheckIfIsValidSystemCard();

                        break;

                    case KeyDetectorStatus.KeyRemoved:
                        _scanCancelled = false;

                        CheckIfIsValidSystemCard();
                        
                        break;

                    case KeyDetectorStatus.KeyNotValid:
                        _scanCancelled = false;
                        _lastDetectorStatus = KeyDetectorStatus.KeyNotDetected;

                        break;

                    case KeyDetectorStatus.KeyNotChanged:
                        _scanCancelled = false;
                        _lastDetectorStatus = KeyDetectorStatus.KeyNotDetected;

                        break;

                    case KeyDetectorStatus.KeyNotDetected:
                        _scanCancelled = false;
                        _lastDetectorStatus = KeyDetectorStatus.KeyNotDetected;

                        break;
                }
                
            });

            // Checking results leave the last status unchanged, so a check in progress does not
            // reset the KeyInserted guard.
            if (result.Status != KeyDetectorStatus.Checking)
            {
                _lastDetectorStatus = result.Status;
            }
        }

        /// <summary>
        /// Authentica indirect e guarda a hora
        /// </summary>
        /// <param name="showErrorMessages"></param>
        void AuthenticateWithkeyDetected(bool showErrorMessages = true)
        {
            // Authenticates indirectly over the key port; only when that succeeds is the key
            // port's time set to DateTime.Now.
            CLIQAPIIndirectAuthenticationResult result = ServiceLocator.Current.GetService<IAuthenticationActions>().AuthenticateIndirect(CLIQAPIPDPort.Key, showErrorMessages);

            if (result == CLIQAPIIndirectAuthenticationResult.Authenticated)
            {
                ServiceLocator.Current.GetService<ICLIQAPI>().Time.SetTime(CLIQAPIPDPort.Key, DateTime.Now);
            }
        }

        void CheckIfIsValidSystemCard()
        {
            if (ServiceLocator.Current.GetService<IParameterManager>().ExistsParameter<ScannedKeyAlreadyShowMessageFilterParameter>())
            {
                var parameter = ServiceLocator.Current.GetService<IParameterManager>().GetParameter<ScannedKeyAlreadyShowMessageFilterParameter>();
            }
        }

        #region Logic

        /// <summary>
        /// Brings the detected electronic key into view and selects it. Lost and broken keys are
        /// ignored while only stock keys are shown. Other listeners are told about the key before
        /// the list is searched.
        /// </summary>
        private void KeyDetected(ElectronicKey key)
        {
            int countCloned = 0;
            int countToClone = 0;
            bool identified = false;
            bool identifedNodeOpen = false;
            _changingNode = true;

            if (key.Status == KeyStatus.Lost || key.Status == KeyStatus.Broken)
            {
                if (!ShowAllChecked)
                {
                    return;
                }
            }

            MessageManager.Send(new KeyDetectedInKeyListMessage(key));

            // Each pass opens the key's line and group if they are closed. Rows opened in one pass
            // are seen in the next, so the scan repeats while a pass opened a node. It ends when
            // the key row is selected, when the electronic-key rows counted reach the group's key
            // count, or when a pass opens nothing.
            while (_changingNode)
            {
                identifedNodeOpen = false;
                // An ObservableCollection throws InvalidOperationException if it changes during a
                // foreach; the catch ends that pass and the while loop scans again.
                try
                {
                    foreach (object item in DataItems)
                    {
                        if (item as KeyListItemKeyLineAdapter != null)
                        {
                            if (((KeyListItemKeyLineAdapter)item).ID.ID == key.IDKeyLine)
                            {
                                if (DataItems[DataItems.IndexOf((KeyListItemKeyLineAdapter)item)].NodeState == ListNodeState.Closed)
                                {
                                    ServiceLocator.Current.GetService<IKeyListService>().OpenNode(item as KeyListItemKeyLineAdapter);
                                    DataItems[DataItems.IndexOf((KeyListItemKeyLineAdapter)item)].NodeState = ListNodeState.Opened;
                                    identifedNodeOpen = true;
                                }
                            }
                        }

                        if (item as KeyListItemKeyGroupAdapter != null)
                        {
                            if (((KeyListItemKeyGroupAdapter)item).ID.ID == key.IDKeyGroup)
                            {
                                if (DataItems[DataItems.IndexOf((KeyListItemKeyGroupAdapter)item)].NodeState == ListNodeState.Closed)
                                {
                                    ServiceLocator.Current.GetService<IKeyListService>().OpenNode(item as KeyListItemKeyGroupAdapter);
                                    DataItems[DataItems.IndexOf((KeyListItemKeyGroupAdapter)item)].NodeState = ListNodeState.Opened;
                                    // Records how many electronic keys the opened group holds; the
                                    // counter below stops the loop once that many electronic-key
                                    // rows have been seen.
                                    countToClone = ((KeyListItemKeyGroupAdapter)item).UnderlyingKeyGroup.ElectronicKeyQty;
                                    identifedNodeOpen = true;
                                }
                            }
                        }

                        if (item as KeyListItemElectronicKeyAdapter != null)
                        {
                            if (((KeyListItemElectronicKeyAdapter)item).ID.ID == key.ID)
                            {
                                SelectedItem = DataItems[DataItems.IndexOf((KeyListItemElectronicKeyAdapter)item)];
                                _changingNode = false;

                                identified = true;
                            }
                            countCloned++;
                            if (countCloned == countToClone)
                            {
                                _changingNode = false;
                            }
                        }
                    }
                }
                catch (InvalidOperationException)
                {
                }

                if (!identifedNodeOpen) _changingNode = false;
            }

            // If the key is not in the shown list but is in the full tree for the same system, the
            // current view hides it. The information dialog appears only once, because the
            // parameter it adds is checked first.
            if (!identified)
            {
                if (DataItems.FirstOrDefault(x => x.ID.ID == key.ID && x.ID.ItemType == KeyListItemType.ElectronicKey) == null)
                {
                    if (_sourceItems.FirstOrDefault(x => x.ID.ID == key.ID && x.ID.ItemType == KeyListItemType.ElectronicKey && x.IDSystem == key.IDSystem) != null)
                    {
                        if (!ServiceLocator.Current.GetService<IParameterManager>().ExistsParameter<ScannedKeyAlreadyShowMessageFilterParameter>())
                        {
                            ServiceLocator.Current.GetService<IParameterManager>().AddParameter(new ScannedKeyAlreadyShowMessageFilterParameter());

                            MessageDialogManager.ShowInformation(LanguageManager[Properties.Resources.HIDDEN_KEY_DETECTED]);
                        }
                    }
                    
                    return;
                }
            }
        }


        #endregion

        private void CloseScanningTimers()
        {
        }

        private void OpenScanningTimers()
        {
        }
        #endregion
    }
}
