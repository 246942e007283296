/*
 * Shows the current system's key list so the user can choose the electronic key to report as
 * broken or lost, and also selects a key automatically when one is presented to the key detector.
 * Data loads on a background task, using the key and title from a SetupBrokenLostKeyListParameter,
 * through the broken/lost key list service. The chosen key is stored as a
 * SelectedBrokenLostKeyParameter before the view closes. A one-second timer polls KeyDetector off
 * the UI thread and hands the result to the dispatcher, where SelectKey opens the matching key
 * line and key group nodes until the key row is reached. _PreviousKeyDetectorStatus carries state
 * between ticks, so a key that keeps reporting KeyInserted is not selected again on every tick.
 */
using ElvoTor.DataModel;
using ElvoTor.DataModel.Lists.KeyList;
using ElvoTor.Utils;
using ElvoTor.Parameters.KeyBrokenLost;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.Keys;
using ElvoTor.UIModel.Columns;
using ElvoTor.UIModel.Lockchart;
using ElvoTor.Utils.Commands;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.Keys;
using ElvoTor.ViewModels.Bases;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace ElvoTor.ViewModels.Views.KeyBrokenLost
{
    public class ViewModelSelectKeyBrokenLostKeyList : ViewModelColumnsFragment
    {
        #region Variables

        private KeyListItemAdapter _SelectedItem;

        private ObservableCollection<KeyListItemAdapter> _DataItems;

        private IKeyListBrokenLostService _KeyListBrokenLostService;

        private IKeyGroupsService _KeyGroupsService;

        private IElectronicKeysService _ElectronicKeysService;

        private string _Title = "";

        private ElectronicKey _ElectronicKey;

        private System.Timers.Timer _Timer;
        private KeyDetector _KeyDetector;
        /// <summary>
        /// Status from the previous timer tick; it is compared on the next tick so that a key that
        /// is still inserted is ignored.
        /// </summary>
        private KeyDetectorStatus _PreviousKeyDetectorStatus;
        /// <summary>
        /// Loop flag for SelectKey. It is cleared when the key row is found, when as many key rows
        /// as the last opened group holds have been counted, or when a pass opens no node.
        /// </summary>
        private bool _NowDetecting;

        #endregion

        #region Constructors

        public ViewModelSelectKeyBrokenLostKeyList()
            : base(ColumnsSection.KeyList)
        {
            // Registered when the view model is created, before DeferredConstructor runs.
            ParameterManager.AddParameter(new BrokenLostKeyListParameter());
        }

        #endregion

        #region Overrides

        public override void DeferredConstructor()
        {
            //Instance of elements
            _DataItems = new ObservableCollection<KeyListItemAdapter>();

            // Not awaited: the load runs on a thread-pool task while setup continues, so the timer
            // may start while DataItems is still the empty collection created above; the load then
            // replaces that collection wholesale.
            LoadDataAsync();

            AssignEvents();
            SetViewImages();
            AssignCommands();
            StartTimer();
        }

        public override void Dispose()
        {
            UnassignEvents();

            if (ParameterManager.ExistsParameter<BrokenLostKeyListParameter>())
            {
                var parameter = ParameterManager.GetParameter<BrokenLostKeyListParameter>();
            }

            // Disposing the timer stops its Elapsed events, so the detector is no longer polled
            // after the view is disposed.
            _Timer.Dispose();
        }

        #endregion

        #region Commands

        public ICommand SelectKeyCommand { get; private set; }

        #endregion

        #region Properties

        public KeyListItemAdapter SelectedItem
        {
            get
            {
                return _SelectedItem;
            }
            set
            {
                _SelectedItem = value;

                Changed("SelectedItem");
            }
        }

        public ObservableCollection<KeyListItemAdapter> DataItems
        {
            get
            {
                return _DataItems;
            }
            set
            {
                _DataItems = value;

                Changed("DataItems");
            }
        }

        /// <summary>
        /// Each service is resolved from ServiceLocator on first access and cached in its backing
        /// field.
        /// </summary>
        public IKeyListBrokenLostService KeyListBrokenLostService
        {
            get
            {
                if (_KeyListBrokenLostService == null)
                {
                    _KeyListBrokenLostService = ServiceLocator.Current.GetService<IKeyListBrokenLostService>();
                }

                return _KeyListBrokenLostService;
            }
        }

        private IKeyGroupsService KeyGroupsService
        {
            get
            {
                if (_KeyGroupsService == null)
                {
                    _KeyGroupsService = ServiceLocator.Current.GetService<IKeyGroupsService>();
                }

                return _KeyGroupsService;
            }
        }

        private IElectronicKeysService ElectronicKeysService
        {
            get
            {
                if (_ElectronicKeysService == null)
                {
                    _ElectronicKeysService = ServiceLocator.Current.GetService<IElectronicKeysService>();
                }

                return _ElectronicKeysService;
            }
        }

        public string Title
        {
            get
            {
                return _Title;
            }
            set
            {
                _Title = value;

                Changed("Title");
            }
        }

        #endregion

        #region Refresh

        /// <summary>
        /// Reloads only while the service reports DataLoaded as false; once the data is loaded,
        /// Refresh does nothing.
        /// </summary>
        public override void Refresh()
        {
            //Case that the control does not load the total quantity of keys in the group (e.g. remote loading)
            if (!KeyListBrokenLostService.DataLoaded)
            {
                LoadDataAsync();
            }
        }

        #endregion

        #region Load data

        private Task LoadDataAsync()
        {
            // Runs on a thread-pool thread; the Title and DataItems setters raise Changed from
            // that thread.
            return Task.Run(() =>
            {
                try
                {
                    // Any exception, from reading this parameter or from the service calls, ends
                    // in the catch below as a single error message; DataItems stays unchanged
                    // unless the failure came from SetDataMode.
                    var parameter = ParameterManager.GetParameter<SetupBrokenLostKeyListParameter>();                  

                    _ElectronicKey = parameter.ElectronicKey;

                    Title = parameter.Title;

                    // The list is built for the current system's ID and for the key taken from the
                    // setup parameter, then switched to Normal data mode.
                    DataItems = KeyListBrokenLostService.GetKeyListForBrokenLostBySystem(Context.ProgramContext.Current.System.CurrentSystem.ID, _ElectronicKey);

                    KeyListBrokenLostService.SetDataMode(_DataItems, Types.Keys.KeyListDataMode.Normal);
                }
                catch
                {
                    MessageDialogManager.ShowError(LanguageManager[LanguageKeys.SE0080]);
                }
            });
        }

        #endregion

        #region Key detector elements

        /// <summary>
        /// Created lazily and reused by every timer tick.
        /// </summary>
        public KeyDetector KeyDetector
        {
            get
            {
                if (_KeyDetector == null)
                {
                    _KeyDetector = new KeyDetector();
                }

                return _KeyDetector;
            }
        }

        #endregion

        #region Set images

        private void SetViewImages()
        {
            CloseVisible = true;
        }

        #endregion

        #region Init commands

        private void AssignCommands()
        {
            CloseViewCommandParams = new Managers.Views.Commands.CommandsParameters.CloseViewCommandParams(ViewID, false);

            // SelectKeyCommandCanExec serves both as the command's enable check and as a guard
            // inside the execute method.
            SelectKeyCommand = new RelayCommand(SelectKeyCommandExec, SelectKeyCommandCanExec);
        }

        #endregion

        #region SelectKey command

        private void SelectKeyCommandExec(object parameterCommand)
        {
            // Repeats the enable check because Execute can be called without a prior CanExecute.
            if (!SelectKeyCommandCanExec(parameterCommand))
            {
                return;
            }

            // This cast relies on the ItemType check in SelectKeyCommandCanExec; any row that is
            // not an electronic key has already caused an early return.
            ParameterManager.AddParameter(new SelectedBrokenLostKeyParameter((SelectedItem as KeyListItemElectronicKeyAdapter).UnderlyingElectronicKey));

            CloseViewCommand.Execute(CloseViewCommandParams);
        }

        /// <summary>
        /// Returns true only when data is loaded, the list has at least one row, and the selected
        /// row is an electronic key; for example, a selected key group row gives false.
        /// </summary>
        private bool SelectKeyCommandCanExec(object parameterCommand)
        {
            if (!KeyListBrokenLostService.DataLoaded)
            {
                return false;
            }

            if (DataItems == null)
            {
                return false;
            }

            if (DataItems.Count <= 0)
            {
                return false;
            }

            if (SelectedItem == null)
            {
                return false;
            }

            if (SelectedItem.ID.ItemType != KeyListItemType.ElectronicKey)
            {
                return false;
            }

            return true;
        }

        #endregion

        #region Events

        private void AssignEvents()
        {            
        }

        private void UnassignEvents()
        {           
        }

        #endregion

        #region Timer section

        private void StartTimer()
        {
            _Timer = new System.Timers.Timer();
            // The interval is in milliseconds, so the detector is polled once per second.
            // System.Timers.Timer raises Elapsed on a thread-pool thread, not on the UI thread.
            _Timer.Interval = 1000;
            _Timer.Elapsed += OnTimedEventAsync;
            _Timer.Enabled = true;
        }

        #region Timer

        private void OnTimedEventAsync(Object source, System.Timers.ElapsedEventArgs e)
        {
            // Detection runs on the timer thread; only the handling of its result is moved to the
            // UI thread below, where DataItems and SelectedItem are changed.
            var result = KeyDetector.Detect();

            // Invoke is synchronous, so the status assignment after it runs only once the lambda
            // has finished.
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                switch (result.Status)
                {
                    case KeyDetectorStatus.KeyInserted:

                        //It was already inserted, do nothing
                        if (_PreviousKeyDetectorStatus == KeyDetectorStatus.KeyInserted)
                        {
                            // This return leaves only the lambda; the status update after Invoke
                            // still runs.
                            return;
                        }

                        SelectKey(result.CurrentKey);

                        _PreviousKeyDetectorStatus = KeyDetectorStatus.KeyInserted;

                        break;

                    case KeyDetectorStatus.KeyChanged:

                        // A different key has replaced the previous one, so it is selected
                        // whatever the previous status was.
                        SelectKey(result.CurrentKey);

                        break;

                    case KeyDetectorStatus.KeyNotDetected:
                    case KeyDetectorStatus.KeyRemoved:
                    case KeyDetectorStatus.KeyNotValid:
                    case KeyDetectorStatus.KeyNotChanged:

                        // For all four of these statuses this value is overwritten by the
                        // assignment after Invoke, because none of them is Checking.
                        _PreviousKeyDetectorStatus = KeyDetectorStatus.KeyNotDetected;

                        break;
                }
            }));

            //Previous status, use it to verify if the key had been taken off (requirement 5884)
            if (result.Status != KeyDetectorStatus.Checking)
            {
                // A Checking result leaves the previous status unchanged, so a key that was
                // inserted before a Checking tick still counts as inserted on the next tick.
                _PreviousKeyDetectorStatus = result.Status;
            }
        }

        /// <summary>
        /// Each pass of the while loop walks DataItems, opening the key line and key group whose
        /// IDs match the key and selecting the key's own row when it appears. A pass that opens
        /// nothing ends the search.
        /// </summary>
        private void SelectKey(ElectronicKey electronicKey)
        {
            // qtyOpenedKeyGroup holds the key count of the last group opened, and
            // keyGroupsSearched counts every key row seen, without being reset between passes.
            // Example: with no key rows visible beforehand, a group whose ElectronicKeyQty is 3 is
            // opened in pass one; pass two then sees three non-matching key rows, and the count
            // reaches 3 and stops the loop.
            int qtyOpenedKeyGroup = 0;
            int keyGroupsSearched = 0;
            var keySearching = false;

            _NowDetecting = true;

            if (electronicKey.Status == KeyStatus.Lost || electronicKey.Status == KeyStatus.Broken)
            {
                //The key is lost or broken
                //Nothing should be done
                return;
            }

            while (_NowDetecting)
            {
                // Reset on each pass, so only a node opened in this pass keeps the loop going.
                keySearching = false;

                try
                {
                    // If opening a node changes DataItems during this foreach, the enumeration
                    // throws; the empty catch then ends the pass and the next pass walks the
                    // updated list.
                    foreach (var item in DataItems)
                    {
                        //Key line
                        var keyLineItem = item as KeyListItemKeyLineAdapter;

                        if (keyLineItem != null)
                        {
                            if (keyLineItem.ID.ID == electronicKey.IDKeyLine)
                            {
                                //Open the key line
                                if (DataItems[DataItems.IndexOf(keyLineItem)].NodeState == Types.Lists.ListNodeState.Closed)
                                {
                                    DataItems[DataItems.IndexOf(keyLineItem)].NodeState = Types.Lists.ListNodeState.Opened;

                                    keySearching = true;
                                }
                            }
                        }

                        //Key group
                        var keyGroupItem = item as KeyListItemKeyGroupAdapter;

                        if (keyGroupItem != null)
                        {
                            if (keyGroupItem.ID.ID == electronicKey.IDKeyGroup)
                            {
                                //Open the key group
                                if (DataItems[DataItems.IndexOf(keyGroupItem)].NodeState == Types.Lists.ListNodeState.Closed)
                                {
                                    DataItems[DataItems.IndexOf(keyGroupItem)].NodeState = Types.Lists.ListNodeState.Opened;

                                    // After the node state is set, the service is asked to open
                                    // the group, and the group's ElectronicKeyQty becomes the
                                    // count that can end the search.
                                    KeyListBrokenLostService.OpenNode(keyGroupItem);

                                    qtyOpenedKeyGroup = keyGroupItem.UnderlyingKeyGroup.ElectronicKeyQty;

                                    keySearching = true;
                                }
                            }
                        }

                        //Key item
                        var keyItem = item as KeyListItemElectronicKeyAdapter;

                        if (keyItem != null)
                        {
                            if (keyItem.ID.ID == electronicKey.ID)
                            {
                                //Key found
                                SelectedItem = DataItems[DataItems.IndexOf(keyItem)];
                                // Selecting the row ends the while loop, but the current pass
                                // still runs over the remaining items.
                                _NowDetecting = false;
                            }

                            //Count the quantity of processed items existed to verify if all the electronic keys has been processed
                            keyGroupsSearched++;

                            // The counter is incremented first, so it is at least 1 here; while
                            // qtyOpenedKeyGroup is still 0 this comparison never matches.
                            if (keyGroupsSearched == qtyOpenedKeyGroup)
                            {
                                _NowDetecting = false;
                            }
                        }
                    }
                }
                catch
                {
                }

                if (!keySearching)
                {
                    // A pass that opened no node would find the same list again, so the loop ends
                    // even if the key was not found.
                    _NowDetecting = false;
                }
            }
        }

        #endregion

        #endregion

    }
}
