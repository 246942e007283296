/*
 * Lists the keys a person can hand in and sends the chosen key out as a HandInKeySelectedMessage.
 * The full list is loaded on a thread-pool task through IKeyListHandInService. It is filtered to
 * one person when a SetupHandInKeyListParameter exists, otherwise idPerson stays 0. For searches,
 * OnBeforeSearch builds a tree of key lines, key groups and keys once and caches it in searchData.
 * OrderSearch then rebuilds the filtered result so that each key follows its own line and group.
 * The flags isMinSearchParam and emptySearch carry state from OnBeforeSearch and OnResetSearch
 * into OrderSearch. They decide whether a search replaces DataItems, is ignored, or triggers a
 * full reload.
 */
namespace ElvoTor.ViewModels.Views.HandIn
{

    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Threading.Tasks;
    using System.Windows.Input;
    using ElvoTor.Context;
    using ElvoTor.DataModel;
    using ElvoTor.DataModel.Lists.KeyList;
    using ElvoTor.Managers.Messages;
    using ElvoTor.Messages.HandIns;
    using ElvoTor.Parameters.HandOutIn;
    using ElvoTor.Services.Interfaces;
    using ElvoTor.Types.Keys;
    using ElvoTor.Types.Lists;
    using ElvoTor.UIModel.Columns;
    using ElvoTor.Utils.Commands;
    using ElvoTor.Utils.DependencyInjection;
    using ElvoTor.Utils.Search;
    using ElvoTor.ViewModels.Bases;

    public class ViewModelSelectHandInKeyList : ViewModelSearchable<KeyListItemAdapter>
    {
        /// <summary>
        /// Backing fields for the two search flags: isMinSearchParam is set by OnResetSearch and
        /// cleared by the next OrderSearch; emptySearch mirrors the last
        /// BeforeSearchEventArgs.IsEmpty.
        /// </summary>
        private KeyListItemAdapter selected;
        private ObservableCollection<KeyListItemAdapter> data;
        private ObservableCollection<KeyListItemAdapter> searchData;
        private IKeyListHandInService keyListHandInService;
        private IKeyLinesService keyLinesService;
        private IMechanicalKeysService mechanicalKeysService;
        private IKeyGroupsService keyGroupsService;
        private IElectronicKeysService electronicKeysService;
        private bool isMinSearchParam = false;
        private bool emptySearch = false;
        /// <summary>
        /// 0 means no person filter, so keys held by anyone count; it is set by LoadKeyList and
        /// read when the search tree is built.
        /// </summary>
        private int idPerson = 0;

        public ViewModelSelectHandInKeyList() : base(ColumnsSection.KeyList)
        {
            this.ParameterManager.AddParameter(new HandInKeyListParameter());
        }

        public override void DeferredConstructor()
        {
            // Created before loading starts, so DataItems is never null while the background load
            // runs.
            this.data = new ObservableCollection<KeyListItemAdapter>();
            // Fire-and-forget: the rest of DeferredConstructor runs while LoadKeyList is still
            // working on another thread.
            _ = this.StartLoadingAsync();

            this.LoadLanguage();
            this.LoadDefaultValues();
            this.CreateCommands();
        }

        private void LoadDefaultValues()
        {
            this.CloseVisible = true;
        }

        public ICommand SelectKeyCommand { get; private set; }

        public KeyListItemAdapter SelectedItem
        {
            get
            {
                return this.selected;
            }

            set
            {
                this.selected = value;
                this.Changed(() => this.SelectedItem);
            }
        }

        public ObservableCollection<KeyListItemAdapter> DataItems
        {
            get
            {
                return this.data;
            }

            set
            {
                this.data = value;
                this.Changed(() => this.DataItems);
            }
        }

        /// <summary>
        /// Each service is looked up on first use and then cached in its field.
        /// </summary>
        public IKeyListHandInService KeyListHandInService
        {
            get
            {
                if (this.keyListHandInService == null)
                {
                    this.keyListHandInService = ServiceLocator.Current.GetService<IKeyListHandInService>();
                }

                return this.keyListHandInService;
            }
        }

        private IKeyLinesService KeyLinesService
        {
            get
            {
                if (this.keyLinesService == null)
                {
                    this.keyLinesService = ServiceLocator.Current.GetService<IKeyLinesService>();
                }

                return this.keyLinesService;
            }
        }

        private IMechanicalKeysService MechanicalKeysService
        {
            get
            {
                if (this.mechanicalKeysService == null)
                {
                    this.mechanicalKeysService = ServiceLocator.Current.GetService<IMechanicalKeysService>();
                }

                return this.mechanicalKeysService;
            }
        }

        private IKeyGroupsService KeyGroupsService
        {
            get
            {
                if (this.keyGroupsService == null)
                {
                    this.keyGroupsService = ServiceLocator.Current.GetService<IKeyGroupsService>();
                }

                return this.keyGroupsService;
            }
        }

        private IElectronicKeysService ElectronicKeysService
        {
            get
            {
                if (this.electronicKeysService == null)
                {
                    this.electronicKeysService = ServiceLocator.Current.GetService<IElectronicKeysService>();
                }

                return this.electronicKeysService;
            }
        }

        public override void Refresh()
        {
            // Reloads only when the service reports its data as not loaded.
            if (!this.KeyListHandInService.DataLoaded)
            {
                _ = this.StartLoadingAsync();
            }
        }

        public override void OnSearchDone(SearchDoneEventArgs<KeyListItemAdapter> e)
        {
            this.OrderSearch(e.FilteredData);
        }

        public override void OnBeforeSearch(BeforeSearchEventArgs<KeyListItemAdapter> e)
        {
            // Built on the first search and reused by every later search, and also by
            // AddIfDoesntExist.
            if (this.searchData == null)
            {
                ObservableCollection<KeyListItemAdapter> temporal = new ObservableCollection<KeyListItemAdapter>();
                foreach (KeyLine keyline in this.KeyLinesService.GetKeyLinesBySystem(ProgramContext.Current.System.CurrentSystem.ID))
                {
                    // Each key line and group is added first and then removed again if none of its
                    // keys qualifies.
                    bool hideKeyLine = true;

                    KeyListItemKeyLineAdapter itemKeyLine = new KeyListItemKeyLineAdapter(keyline);
                    temporal.Add(itemKeyLine);

                    if (keyline.MechanicalKeyQty > 0)
                    {
                        ObservableCollection<MechanicalKey> mechanicalKeys = this.MechanicalKeysService.GetMechanicalKeysByKeyLine(keyline);
                        int mechanicalKeysAdded = 0;
                        foreach (MechanicalKey mechanicalKey in mechanicalKeys)
                        {
                            // A key qualifies when it is handed out, broken or lost, and either
                            // its holder is idPerson or idPerson is 0. For example, with idPerson
                            // 5, a line holding one key handed out to 5 and one handed out to 8
                            // keeps the line and only the first key.
                            if (mechanicalKey.Status == KeyStatus.HandedOut || mechanicalKey.Status == KeyStatus.Broken || mechanicalKey.Status == KeyStatus.Lost)
                            {
                                if (mechanicalKey.IDKeyHolder == this.idPerson || this.idPerson == 0)
                                {
                                    mechanicalKeysAdded++;
                                    temporal.Add(new KeyListItemMechanicalKeyAdapter(mechanicalKey));
                                }
                            }
                        }

                        if (mechanicalKeysAdded != 0)
                        {
                            hideKeyLine = false;
                        }
                    }

                    if (keyline.KeyGroupQty > 0)
                    {
                        foreach (KeyGroup keyGroup in this.KeyGroupsService.GetKeyGroupsByKeyLine(keyline))
                        {
                            bool hideKeyGroup = true;
                            KeyListItemKeyGroupAdapter itemKeyGroup = new KeyListItemKeyGroupAdapter(keyGroup);
                            temporal.Add(itemKeyGroup);

                            if (keyGroup.ElectronicKeyQty > 0)
                            {
                                int electronicKeysAdded = 0;
                                foreach (ElectronicKey electronicKey in this.ElectronicKeysService.GetElectronicKeysByKeyGroup(keyGroup))
                                {
                                    if (electronicKey.Status == KeyStatus.HandedOut || electronicKey.Status == KeyStatus.Broken || electronicKey.Status == KeyStatus.Lost)
                                    {
                                        if (electronicKey.IDKeyHolder == this.idPerson || this.idPerson == 0)
                                        {
                                            electronicKeysAdded++;
                                            temporal.Add(new KeyListItemElectronicKeyAdapter(electronicKey));
                                        }
                                    }
                                }

                                if (electronicKeysAdded != 0)
                                {
                                    // A group that has qualifying electronic keys keeps its line
                                    // too, even when none of the line's mechanical keys qualifies.
                                    hideKeyLine = false;
                                    hideKeyGroup = false;
                                }
                            }

                            if (hideKeyGroup)
                            {
                                _ = temporal.Remove(itemKeyGroup);
                            }
                        }
                    }

                    if (hideKeyLine)
                    {
                        _ = temporal.Remove(itemKeyLine);
                    }
                }

                this.searchData = temporal;
            }

            // The two checks below are exact opposites: the cached tree is the search source only
            // for a non-empty search that does not follow a reset; otherwise the source is null.
            this.emptySearch = e.IsEmpty;

            if (!this.isMinSearchParam && !this.emptySearch)
            {
                e.SourceData = this.searchData;
            }

            if (this.isMinSearchParam || this.emptySearch)
            {
                e.SourceData = null;
            }
        }

        public override void OnResetSearch()
        {
            // Set before the reload so that the OrderSearch after it clears the flag and leaves
            // DataItems as the reload sets it.
            this.isMinSearchParam = true;
            _ = this.StartLoadingAsync();
        }

        private Task StartLoadingAsync()
        {
            return Task.Run(this.LoadKeyList);
        }

        private void OrderSearch(ObservableCollection<KeyListItemAdapter> source)
        {
            ObservableCollection<KeyListItemAdapter> ordered = new ObservableCollection<KeyListItemAdapter>();
            for (int i = 0; i < source.Count; i++)
            {
                if (source[i].ID.ItemType == KeyListItemType.MechanicalKey)
                {
                    KeyListItemMechanicalKeyAdapter item = (KeyListItemMechanicalKeyAdapter)source[i];
                    this.AddIfDoesntExist(KeyListItemType.KeyLine, item.UnderlyingMechanicalKey.IDKeyLine, ordered);
                    ordered.Add(source[i]);
                }

                if (source[i].ID.ItemType == KeyListItemType.ElectronicKey)
                {
                    KeyListItemElectronicKeyAdapter item = (KeyListItemElectronicKeyAdapter)source[i];
                    this.AddIfDoesntExist(KeyListItemType.KeyLine, item.UnderlyingElectronicKey.IDKeyLine, ordered);
                    this.AddIfDoesntExist(KeyListItemType.KeyGroup, item.UnderlyingElectronicKey.IDKeyGroup, ordered);
                    ordered.Add(source[i]);
                }
            }

            if (!this.isMinSearchParam && !this.emptySearch)
            {
                // Only a normal search replaces the list and switches the service to the filtered
                // mode.
                this.DataItems = ordered;
                this.KeyListHandInService.SetDataMode(this.DataItems, KeyListDataMode.HandInFiltered);
            }

            if (this.isMinSearchParam)
            {
                this.isMinSearchParam = false;
            }

            if (this.emptySearch)
            {
                // Clearing the search reloads the full, unfiltered list in the background.
                _ = this.StartLoadingAsync();
            }

            this.Changed(() => this.DataItems);
        }

        /// <summary>
        /// Needs searchData to be built already, which OnBeforeSearch does before any search result
        /// comes back. Items match only when both their item type and their ID agree.
        /// </summary>
        private void AddIfDoesntExist(KeyListItemType type, int id, ObservableCollection<KeyListItemAdapter> ordered)
        {
            bool add = true;
            for (int i = 0; i < ordered.Count; i++)
            {
                if (ordered[i].ID.ItemType == type)
                {
                    if (ordered[i].ID.ID == id)
                    {
                        add = false;
                        break;
                    }
                }
            }

            if (add)
            {
                // Copies the cached tree item itself, opened, into the ordered list; if the ID is
                // not in the cache, nothing is added.
                for (int i = 0; i < this.searchData.Count; i++)
                {
                    if (this.searchData[i].ID.ItemType == type)
                    {
                        if (this.searchData[i].ID.ID == id)
                        {
                            this.searchData[i].NodeState = ListNodeState.Opened;
                            ordered.Add(this.searchData[i]);
                            return;
                        }
                    }
                }
            }
            else
            {
                // The item is already in the ordered list here, and the loop stops at it, so
                // ordered[i] stays within range; it is opened if it is not already.
                for (int i = 0; i < this.searchData.Count; i++)
                {
                    if (ordered[i].ID.ItemType == type)
                    {
                        if (ordered[i].ID.ID == id)
                        {
                            if (ordered[i].NodeState == ListNodeState.Opened)
                            {
                                break;
                            }

                            ordered[i].NodeState = ListNodeState.Opened;
                            return;
                        }
                    }
                }
            }
        }

        private void CreateCommands()
        {
            // The view ID and a false flag are passed to the base close command through these
            // parameters.
            this.CloseViewCommandParams = new Managers.Views.Commands.CommandsParameters.CloseViewCommandParams(this.ViewID, false);
            this.SelectKeyCommand = new RelayCommand(this.SelectKey, this.CanSelectKey);
        }

        private void SelectKey(object o)
        {
            // Checked again because Execute can be called without CanExecute having been asked
            // first.
            if (!this.CanSelectKey(o))
            {
                return;
            }

            MessageManager.Send(new HandInKeySelectedMessage(this.SelectedItem));
            // The message is sent before the view closes.
            this.CloseViewCommand.Execute(this.CloseViewCommandParams);
        }

        /// <summary>
        /// Allows selection only when the data is loaded, the list is not empty, and the selected
        /// item is a mechanical or electronic key, not a key line or group.
        /// </summary>
        private bool CanSelectKey(object o)
        {
            if (!this.KeyListHandInService.DataLoaded)
            {
                return false;
            }

            if (this.DataItems == null)
            {
                return false;
            }

            if (this.DataItems.Count <= 0)
            {
                return false;
            }

            if (this.SelectedItem == null)
            {
                return false;
            }

            if (this.SelectedItem.ID.ItemType != KeyListItemType.MechanicalKey)
            {
                if (this.SelectedItem.ID.ItemType != KeyListItemType.ElectronicKey)
                {
                    return false;
                }
            }

            return true;
        }

        private void LoadKeyList()
        {
            try
            {
                // Reset on every load, so without a setup parameter the list and later searches
                // cover every holder.
                this.idPerson = 0;

                List<object> keys = new List<object>();
                ObservableCollection<KeyListItemAdapter> kadapter = new ObservableCollection<KeyListItemAdapter>();
                if (this.ParameterManager.ExistsParameter<SetupHandInKeyListParameter>())
                {
                    SetupHandInKeyListParameter p = this.ParameterManager.GetParameter<SetupHandInKeyListParameter>();
                    this.idPerson = p.IDPerson;
                    keys = p.Keys;
                    kadapter = this.KeyListHandInService.GetKeyListBySystem(ProgramContext.Current.System.CurrentSystem.ID, this.idPerson, keys);
                }
                else
                {
                    // Without a setup parameter the same service call is made with person 0 and an
                    // empty key list.
                    kadapter = this.KeyListHandInService.GetKeyListBySystem(ProgramContext.Current.System.CurrentSystem.ID, this.idPerson, keys);
                }

                // Assigned from the background thread that StartLoadingAsync started.
                this.DataItems = kadapter;
                this.KeyListHandInService.SetDataMode(this.DataItems, KeyListDataMode.HandInNormal);
            }
            catch
            {
                // Any exception during loading is reduced to an error dialog, and DataItems keeps
                // its earlier value.
                this.MessageDialogManager.ShowError(this.LanguageManager["COMP_ERROR_LOADING_KEYLIST"]);
            }
        }

        private void LoadLanguage()
        {
        }

        private void DisposeLanguage()
        {
        }

        public override void Dispose()
        {
            this.DisposeLanguage();

            // Tells the service when the view is disposed, whether a key was selected or the view
            // was closed.
            this.KeyListHandInService.KeySelected();
            if (ParameterManager.ExistsParameter<HandInKeyListParameter>())
            {
                HandInKeyListParameter hHandInKeyListSetupParameter = ParameterManager.GetParameter<HandInKeyListParameter>();
            }
        }
    }
}
