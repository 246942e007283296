using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using ElvoTor.Actions.Interfaces;
using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.DataModel.Lists.CylinderList;
using ElvoTor.DataModel.Lists.KeyList;
using ElvoTor.DataModel.SubModel.Accesses;
using ElvoTor.Messages.Lockchart;
using ElvoTor.Parameters.Lockchart;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.Accesses;
using ElvoTor.Types.Cylinders;
using ElvoTor.Types.Keys;
using ElvoTor.Types.Lists;
using ElvoTor.Types.Lockchart;
using ElvoTor.UIModel.Columns;
using ElvoTor.Utils.Commands;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.Lockchart;
using ElvoTor.Utils.Search;
using ElvoTor.ViewModels.Bases;
using ElvoTor.ViewModels.Views.Lockchart;
using ElvoTor.Views.Lockchart;

namespace ElvoTor.ViewModels.Fragments.Lockchart
{
    /// <summary>
    /// View model of the lockchart fragment: the current system's keys against its cylinders (rows
    /// against columns, or the other way round when the user's lockchart is flipped), each cell the
    /// key's access to the cylinder, and a click on a cell that asks for that access or takes the
    /// request back in cylinder edit mode, and the autofill of an area chosen in its dialog.
    /// </summary>
    public class ViewModelFragmentLockchart : ViewModelSearchableLockchart<KeyListItemAdapter, CylinderListItemAdapter>
    {
        #region Private Fields

        private IKeyListLockchartService keyListLockchartService;
        private ICylinderListLockchartService cylinderListLockchartService;
        private IAccessesService accessesService;
        private IUserConfigurationService userConfigurationService;
        private ILockchartActions lockchartActions;

        private ObservableCollection<KeyListItemAdapter> keyItems;
        private ObservableCollection<CylinderListItemAdapter> cylinderItems;
        private IList shownKeys;
        private IList shownCylinders;
        private object selectedVerticalItem;
        private object selectedHorizontalItem;

        #endregion

        #region Constructor

        public ViewModelFragmentLockchart() : base(ColumnsSection.LockchartKeys, ColumnsSection.LockchartCylinders)
        {
            OpenCloseKeyNodesCommand = new RelayCommand(ExecuteOpenCloseKeyNodesCommand);
            OpenCloseCylinderNodesCommand = new RelayCommand(ExecuteOpenCloseCylinderNodesCommand);
            ChangeAccessCommand = new RelayCommand(ExecuteChangeAccessCommand);
            AutoFillAccessesCommand = new RelayCommand(ExecuteAutoFillAccessesCommand);
        }

        #endregion

        #region Services

        private IKeyListLockchartService KeyListLockchartService
        {
            get { return keyListLockchartService ?? (keyListLockchartService = ServiceLocator.Current.GetService<IKeyListLockchartService>()); }
        }

        private ICylinderListLockchartService CylinderListLockchartService
        {
            get { return cylinderListLockchartService ?? (cylinderListLockchartService = ServiceLocator.Current.GetService<ICylinderListLockchartService>()); }
        }

        private IAccessesService AccessesService
        {
            get { return accessesService ?? (accessesService = ServiceLocator.Current.GetService<IAccessesService>()); }
        }

        private IUserConfigurationService UserConfigurationService
        {
            get { return userConfigurationService ?? (userConfigurationService = ServiceLocator.Current.GetService<IUserConfigurationService>()); }
        }

        private ILockchartActions LockchartActions
        {
            get { return lockchartActions ?? (lockchartActions = ServiceLocator.Current.GetService<ILockchartActions>()); }
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Shift+F8: opens every key line and key group, or closes the key lines when one is open.
        /// </summary>
        public ICommand OpenCloseKeyNodesCommand { get; private set; }

        /// <summary>
        /// Ctrl+F8: opens every cylinder group, or closes them all when one is open.
        /// </summary>
        public ICommand OpenCloseCylinderNodesCommand { get; private set; }

        /// <summary>
        /// A click on the cell of the selected key and cylinder, given the half of the cell clicked
        /// (side A left, side B right; a single cylinder has its one side).
        /// </summary>
        public ICommand ChangeAccessCommand { get; private set; }

        /// <summary>
        /// Fills an area of the lockchart with the accesses chosen in the autofill dialog.
        /// </summary>
        public ICommand AutoFillAccessesCommand { get; private set; }

        /// <summary>
        /// Whether the cylinders are the rows and the keys the columns, as the user set it.
        /// </summary>
        public bool Flipped
        {
            get { return UserConfigurationService.UserConfiguration.Lockchart.Flipped; }
        }

        public IList VerticalItems
        {
            get { return Flipped ? shownCylinders : shownKeys; }
        }

        public IList HorizontalItems
        {
            get { return Flipped ? shownKeys : shownCylinders; }
        }

        public object SelectedVerticalItem
        {
            get { return selectedVerticalItem; }
            set { selectedVerticalItem = value; Changed(nameof(SelectedVerticalItem)); }
        }

        public object SelectedHorizontalItem
        {
            get { return selectedHorizontalItem; }
            set { selectedHorizontalItem = value; Changed(nameof(SelectedHorizontalItem)); }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Loads the trees of keys and cylinders of the current system, with every state shown, as
        /// the lists the node commands open and close.
        /// </summary>
        public override void DeferredConstructor()
        {
            int idSystem = ProgramContext.Current.System.CurrentSystem.ID;
            keyItems = KeyListLockchartService.GetKeyListBySystem(idSystem, SelectionKeyCylinderStates.AllElements, true, SelectionStructure.CLIQStructure);
            cylinderItems = CylinderListLockchartService.GetCylinderListBySystem(idSystem, SelectionKeyCylinderStates.AllElements, true, SelectionStructure.BRISANIAStructure);
            KeyListLockchartService.SetDataMode(keyItems, KeyListDataMode.Normal);
            CylinderListLockchartService.SetDataMode(cylinderItems, CylinderListDataMode.Normal);
            SearchContext1.SetSourceData(keyItems);
            SearchContext2.SetSourceData(cylinderItems);
            ShowKeys(keyItems);
            ShowCylinders(cylinderItems);
        }

        /// <summary>
        /// Loads the trees again each time the tab is shown, so it shows current data.
        /// </summary>
        public override void Activated()
        {
            DeferredConstructor();
        }

        /// <summary>
        /// The access of the cell of a row and a column, whichever of them is the key: empty where
        /// the key has no accesses (a key line, or a key with none stored yet).
        /// </summary>
        public AccessTypes GetAccess(object verticalItem, object horizontalItem)
        {
            KeyListItemAdapter key = verticalItem as KeyListItemAdapter ?? horizontalItem as KeyListItemAdapter;
            CylinderListItemAdapter cylinder = verticalItem as CylinderListItemAdapter ?? horizontalItem as CylinderListItemAdapter;
            if (key == null || cylinder == null)
                return AccessTypes.GetEmpty();

            Accesses accesses = AccessesService.GetAccessesByID(ProgramContext.Current.System.CurrentSystem.ID, GetAccessesKeyType(key.ID.ItemType), key.ID.ID);
            return accesses == null ? AccessTypes.GetEmpty() : accesses.GetAccess(cylinder.AccessesIndex);
        }

        /// <summary>
        /// Each list shows its rows that hold the text; a list with none of them stays whole, so a
        /// key's name shows its row against every cylinder.
        /// </summary>
        public override void OnSearchDone(SearchDoneEventArgs<KeyListItemAdapter> e)
        {
            ShowKeys(string.IsNullOrEmpty(e.SearchText) || e.FilteredData.Count == 0 ? keyItems : e.FilteredData);
        }

        public override void OnSearchDone(SearchDoneEventArgs<CylinderListItemAdapter> e)
        {
            ShowCylinders(string.IsNullOrEmpty(e.SearchText) || e.FilteredData.Count == 0 ? cylinderItems : e.FilteredData);
        }

        public override void OnBeforeSearch(BeforeSearchEventArgs<KeyListItemAdapter> e)
        {
        }

        public override void OnBeforeSearch(BeforeSearchEventArgs<CylinderListItemAdapter> e)
        {
        }

        public override void OnResetSearch(ResetSearchEventArgs<KeyListItemAdapter> e)
        {
        }

        public override void OnResetSearch(ResetSearchEventArgs<CylinderListItemAdapter> e)
        {
        }

        #endregion

        #region Private Methods

        private void ShowKeys(IList keys)
        {
            shownKeys = keys;
            Changed(nameof(VerticalItems));
            Changed(nameof(HorizontalItems));
        }

        private void ShowCylinders(IList cylinders)
        {
            shownCylinders = cylinders;
            Changed(nameof(VerticalItems));
            Changed(nameof(HorizontalItems));
        }

        /// <summary>
        /// An electronic key's cell goes through the electronic key's transition, a key group's
        /// through the group's; the transitions refuse a side that is not programmed, mark the
        /// cylinder planned and plan or drop its job. Other rows have no edit here.
        /// </summary>
        private void ExecuteChangeAccessCommand(object parameter)
        {
            KeyListItemAdapter key = SelectedVerticalItem as KeyListItemAdapter ?? SelectedHorizontalItem as KeyListItemAdapter;
            CylinderListItemCylinderAdapter cylinderItem = SelectedVerticalItem as CylinderListItemCylinderAdapter ?? SelectedHorizontalItem as CylinderListItemCylinderAdapter;
            if (cylinderItem == null)
                return;

            Cylinder cylinder = cylinderItem.UnderlyingCylinder;
            LockchartAccessSide side = (LockchartAccessSide)parameter;
            if (cylinder.Type == CylinderType.E_ || cylinder.Type == CylinderType.M_ || cylinder.Type == CylinderType.EX)
                side = LockchartAccessSide.A;
            if (cylinder.Type == CylinderType._E || cylinder.Type == CylinderType._M)
                side = LockchartAccessSide.B;

            if (key is KeyListItemElectronicKeyAdapter electronicKey)
                new LockchartAccessesElectronicKeyForCylinderEditModeTransition().Transition(cylinder, electronicKey.UnderlyingElectronicKey, side, false);
            else if (key is KeyListItemKeyGroupAdapter keyGroup)
                new LockchartAccessesKeyGroupForCylinderEditModeTransition().Transition(cylinder, keyGroup.UnderlyingKeyGroup, side, false);
        }

        /// <summary>
        /// Hands the rows and columns shown, with the selected cell (the report settings' X
        /// counting the rows), to the autofill dialog; where OK leaves the area, fills it and has
        /// the lockchart drawn again.
        /// </summary>
        private void ExecuteAutoFillAccessesCommand(object parameter)
        {
            int row = Math.Max(0, VerticalItems.IndexOf(SelectedVerticalItem));
            int column = Math.Max(0, HorizontalItems.IndexOf(SelectedHorizontalItem));
            ParameterManager.AddParameter(new LockchartReportSelectionParameter(row, column, row, column,
                new ObservableCollection<object>(HorizontalItems.Cast<object>()), new ObservableCollection<object>(VerticalItems.Cast<object>())));

            ShowAutoFillAccessesView();
            if (!ParameterManager.ExistsParameter<LockchartAutoFillAccessesResultParameter>())
                return;

            LockchartActions.AutofillAccesses();
            MessageManager.Send(new RefreshLockchartRequestMessage());
        }

        private void ShowAutoFillAccessesView()
        {
            ViewManager.ShowViewDialog<ViewLockchartAutoFillAccesses>(ViewModelLockchartAutoFillAccesses.VIEW_ID);
        }

        private void ExecuteOpenCloseKeyNodesCommand(object parameter)
        {
            bool open = true;
            foreach (KeyListItemAdapter item in keyItems)
            {
                if (item.ID.ItemType == KeyListItemType.KeyLine && item.NodeState == ListNodeState.Opened)
                {
                    open = false;
                    break;
                }
            }

            foreach (KeyListItemAdapter item in keyItems.ToList())
            {
                if (item.ID.ItemType == KeyListItemType.KeyLine)
                    KeyListLockchartService.SetNodeStateKeyLine(open, (KeyListItemKeyLineAdapter)item);
            }

            if (!open)
                return;

            foreach (KeyListItemAdapter item in keyItems.ToList())
            {
                if (item.ID.ItemType == KeyListItemType.KeyGroup && item.NodeState == ListNodeState.Closed)
                    KeyListLockchartService.OpenNode((KeyListItemKeyGroupAdapter)item);
            }
        }

        private void ExecuteOpenCloseCylinderNodesCommand(object parameter)
        {
            bool open = true;
            foreach (CylinderListItemAdapter item in cylinderItems)
            {
                if (item.ID.ItemType == CylinderListItemType.CylinderGroup && item.NodeState == ListNodeState.Opened)
                {
                    open = false;
                    break;
                }
            }

            foreach (CylinderListItemAdapter item in cylinderItems.ToList())
            {
                if (item.ID.ItemType == CylinderListItemType.CylinderGroup)
                    CylinderListLockchartService.SetNodeStateCylinderGroup(open, (CylinderListItemCylinderGroupAdapter)item);
            }
        }

        private static AccessesKeyType GetAccessesKeyType(KeyListItemType itemType)
        {
            switch (itemType)
            {
                case KeyListItemType.ElectronicKey:
                    return AccessesKeyType.ElectronicKey;
                case KeyListItemType.KeyGroup:
                    return AccessesKeyType.KeyGroup;
                case KeyListItemType.MechanicalKey:
                    return AccessesKeyType.MechanicalKey;
                default:
                    return AccessesKeyType.KeyLine;
            }
        }

        #endregion
    }
}
