/*
 * Backs the lockchart fragment, a grid with keys on one axis and cylinders on the other.
 * `UserConfiguration.Lockchart.Flipped` decides which axis holds which. When flipped, the
 * horizontal axis carries keys and the vertical axis carries cylinders; otherwise the roles swap.
 * The constructor registers list parameters, builds the accesses provider and editor, and picks
 * the initial edit mode. `DeferredConstructor` then loads the header, columns, the default
 * selection structure, keys and cylinders, in that order. The two selection setters check shared
 * pause flags, forward accepted items to `LockchartController`, and refresh the selected key or
 * cylinder text.
 */
using ElvoTor.Actions.Interfaces;
using ElvoTor.Actions.Results;
using ElvoTor.CustomControls.Definitions;
using ElvoTor.CustomControls.Interfaces;
using ElvoTor.DataModel.Access;
using ElvoTor.DataModel.Authorization.Permissions;
using ElvoTor.DataModel.Data.Lists;
using ElvoTor.DataModel.Lists.CylinderList;
using ElvoTor.DataModel.Lists.KeyList;
using ElvoTor.DataModel.Types;
using ElvoTor.Managers.Alerts.Interfaces;
using ElvoTor.Managers.Alerts.Types;
using ElvoTor.Managers.NotificationBar.Interfaces;
using ElvoTor.Managers.NotificationBar.Types;
using ElvoTor.Managers.Reports.Interfaces;
using ElvoTor.Models;
using ElvoTor.Parameters.Lockchart;
using ElvoTor.Services.Interfaces;
using ElvoTor.Settings;
using ElvoTor.Types.Authorization;
using ElvoTor.Types.DataDownload;
using ElvoTor.Types.Downloaders;
using ElvoTor.Types.Keys;
using ElvoTor.Types.Lockchart;
using ElvoTor.Types.Updaters;
using ElvoTor.UIModel.Columns;
using ElvoTor.UIModel.CRUD;
using ElvoTor.UIModel.SearchBox;
using ElvoTor.UIModel.Wizard;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.Exceptions;
using ElvoTor.Utils.Keys;
using ElvoTor.Utils.Logger;
using ElvoTor.Utils.Resources;
using ElvoTor.Utils.Result;
using ElvoTor.ViewModels.Bases;
using ElvoTor.ViewModels.Dialogs.KeysDialogs;
using ElvoTor.ViewModels.Dialogs.MessageDialogs;
using ElvoTor.Windows.Dialogs.KeysDialogs;
using ElvoTor.Windows.Dialogs.MessageDialogs;
using ElvoTor.Windows.Fragments.Lockchart;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime;
using System.Timers;
using System.Windows.Input;

namespace ElvoTor.ViewModels.Fragments.Lockchart
{
	public partial class ViewModelFragmentLockchart : ViewModelSearchableLockchart<KeyListItemAdapter, CylinderListItemAdapter>
	{
		/// <summary>
		/// Splitter offsets for the view. Their setters raise change notification on every
		/// assignment, even when the value is unchanged.
		/// </summary>
		private double splitterLeft;
		private double splitterTop;
		private ColumnsDataModel verticalColumns;
		private ColumnsDataModel horizontalColumns;
		private IColumnsActions columnsActions;
		private bool headerLegendExpanded;
		/// <summary>
		/// Typed as object because the selection setters accept either key or cylinder adapters,
		/// depending on whether the chart is flipped.
		/// </summary>
		private ObservableCollection<object> horizontalItems;
		private ObservableCollection<object> verticalItems;
		/// <summary>
		/// Service fields from here on stay null until their lazy property is first read; only the
		/// accesses provider and editor are created eagerly, in the constructor.
		/// </summary>
		private IKeyListLockchartService keyListLockchartService;
		private ICylinderListLockchartService cylinderListLockchartService;
		private ILockchartDataProvider accessesDataProvider;
		private ILockchartDataEditor accessesDataEditor;
		private ILockchartController lockchartController;
		private ILockchartActions lockchartActions;
		private bool isLockchartLoaded;
		private double lastScrollOffset;
		private object selectedVerticalItem;
		private object selectedHorizontalItem;
		private ObservableCollection<KeyListItemAdapter> horizontalKeyListItemAdapterItems;
		private IKeyLinesService keyLinesService;
		private IMechanicalKeysService mechanicalKeysService;
		private IKeyGroupsService keyGroupsService;
		private IElectronicKeysService electronicKeysService;
		private bool isKeysLoading;
		private bool isCylindersLoading;
		private bool isKeysLoaded;
		private bool isCylindersLoaded;
		private ICLIQAPIActions cliqApiActions;
		private ObservableCollection<KeyListItemAdapter> lockchartKeys;
		private ObservableCollection<CylinderListItemAdapter> lockchartCylinders;
		private IUserConfigurationService userConfigurationService;
		/// <summary>
		/// Set only when a key adapter is selected on the horizontal axis; holds its position from
		/// `HorizontalItems.IndexOf`, which is -1 if the item is not in the collection.
		/// </summary>
		private int tempIndexOfSelectedHorizontalItemHelpProperty;
		/// <summary>
		/// Pause and notify flags read by the selection setters: while the relevant one is set,
		/// incoming selections on that axis are silently dropped.
		/// </summary>
		private bool isSelectionRestoring;
		private ICylindersService cylindersService;
		private ICylinderGroupsService cylinderGroupsService;
		private ObservableCollection<CylinderListItemAdapter> horizontalCylinderListItemAdapterItems;
		private bool isKeysReloadRequested;
		private bool isCylindersReloadRequested;
		private bool isKeysRefreshRequested;
		private bool isCylindersRefreshRequested;
		private IConfigurationService configurationService;
		/// <summary>
		/// Checked only by the horizontal setter in flipped mode, where the horizontal axis carries
		/// keys.
		/// </summary>
		private bool isFlippedKeyChangedEventPaused;
		private Timer refreshTimer;
		private Timer selectionTimer;
		private KeyDetector keyDetector;
		private IAlertManager alertManager;
		private bool isCylinderChangedEventPaused;
		private bool isKeyChangedEventPaused;
		private int detectedKeyIndex;
		private bool isKeyDetected;
		private KeyListItemType detectedKeyType;
		private int detectedKeyId;
		private bool isKeyDetectionRunning;
		private bool isKeyDetectionPaused;
		private int keyDetectionRetryCount;
		private bool isKeyInserted;
		private bool isKeyRemoved;
		private KeyDetectorStatus keyDetectorStatus;
		private string detectedKeyName;
		private string detectedKeyMarking;
		private bool isCrosshatchKeysSelected;
		private bool isCrosshatchCylindersSelected;
		private bool isAccessColumnCut;
		private bool isAccessColumnCopied;
		private bool isAccessSelected;
		private bool isMergeActive;
		private bool isInNotifyMode;
		private KeyListItemAdapter detectedKeyItem;
		private ObservableCollection<SelectionKeyCylinderType> keyCylinderTypes;
		private SelectionKeyCylinderType selectedKeyCylinderTypeItem;
		private ObservableCollection<SelectionKeyCylinderStates> keyCylinderStates;
		private SelectionKeyCylinderStates selectedKeyCylinderStatesItem;
		private ObservableCollection<SelectionStructure> selectionStructures;
		private SelectionStructure selectedSelectionStructureItem;
		private bool isSelectionStructureApplied;
		private bool isKeyCylinderTypeApplied;
		private bool isKeyCylinderStatesApplied;
		private ICommand tableSelectionChangedCommand;
		private ICommand tableSelectionChangedCrosshatchAddKeysCommand;
		private ICommand tableSelectionChangedCrosshatchAddCylindersCommand;
		private ICommand tableSelectionChangedCrosshatchAddAccessCommand;
		private ICommand tableSelectionChangedCrosshatchDeleteAccessCommand;
		private ICommand tableSelectionChangedCrosshatchDeleteCommand;
		private ICommand tableSelectionChangedCrosshatchRestoreCommand;
		private ICommand tableSelectionChangedCrosshatchCutCommand;
		private ICommand tableSelectionChangedCrosshatchCopyCommand;
		private ICommand tableSelectionChangedCrosshatchPasteCommand;
		private ICommand tableSelectionChangedCrosshatchMergeKeyCutCylinderPasteCommand;
		private ICommand tableSelectionChangedCrosshatchMergeCylinderCutKeyPasteCommand;
		private ICommand tableSelectionChangedCrosshatchMergeKeyPasteCylinderFillCommand;
		private ICommand tableSelectionChangedCrosshatchMergeCylinderPasteKeyFillCommand;
		private ICommand tableSelectionChangedCrosshatchMergeInsertKeysCommand;
		private ICommand tableSelectionChangedCrosshatchMergeInsertCylindersCommand;
		private ICommand tableSelectionChangedAccessCutColumnCommand;
		private ICommand tableSelectionChangedAccessCopyColumnCommand;
		private ICommand tableSelectionChangedAccessPasteColumnCommand;
		private ICommand tableSelectionChangedAccessBalanceColumnCommand;
		private ICommand tableSelectionChangedAccessAddKeysCommand;
		private ICommand tableSelectionChangedAccessAddCylindersCommand;
		private ICommand tableSelectionChangedKeyCylinderUnionCreatePairCommand;
		private ICommand tableSelectionChangedKeyCylinderUnionCreatePairMasterKeyCommand;
		private ICommand tableSelectionChangedKeyCylinderUnionRemovePairCommand;
		private ICommand tableSelectionChangedKeyCylinderUnionAccessNotExistCommand;
		private ICommand tableSelectionChangedKeyCylinderUnionAddAccessCommand;
		/// <summary>
		/// The list starts enabled and search and filter texts start as empty strings rather than
		/// null.
		/// </summary>
		private bool isLockchartListEnabled = true;
		private string keySearchText = "";
		private string cylinderSearchText = "";
		private string keyFilterText = "";
		private string cylinderFilterText = "";
		private bool isAccessesSelected = true;

		/// <summary>
		/// The base receives the column sections for keys and cylinders, in that order.
		/// </summary>
		public ViewModelFragmentLockchart() : base(ColumnsSection.LockchartKeys, ColumnsSection.LockchartCylinders)
		{
			IsLowResolution = false;
			verticalItems = new ObservableCollection<object>();
			horizontalItems = new ObservableCollection<object>();
			// Parameters are registered before any loading so later lookups through
			// `ParameterManager` can find them.
			ParameterManager.AddParameter(new LockchartKeyListParameter());
			ParameterManager.AddParameter(new LockchartCylinderListParameter());

			// Provider and editor are created here once and exposed read-only through
			// `AccessesDataProvider` and `AccessesDataEditor`.
			accessesDataProvider = new Utils.Lockchart.LockchartAccessesDataProvider();
			accessesDataEditor = new Utils.Lockchart.LockchartAccessesDataEditor();
			isSelectionStructureApplied = false;
			InitializeLockchart();
			ConstructorOnlyCalledOnce();
			// Resolves the configuration service lazily on first use. Only `Cylinders` selects
			// cylinder mode; every other configured value falls through to key mode.
			if (ConfigurationService.GetConfiguration().Other.DefaultLockchartEditMode == LockchartEditMode.Cylinders) //cylinder mode
				EditModeCylinders = true;
			else //key mode
				EditModeKeys = true;
		}

		/// <summary>
		/// Runs the heavier loading after construction. `ConstructorOnlyCalledOnce` is invoked both
		/// here and in the constructor, so both paths pass through it.
		/// </summary>
		public override void DeferredConstructor()
		{
			SetHeader();
			LoadColumns();
			LoadDefaultSelectionStructure();
			LoadLockchartKeys();
			LoadLockchartCylinders();
			ConstructorOnlyCalledOnce();
		}

		/// <summary>
		/// Persists the current column layout through `SaveColumns` when the fragment is torn down.
		/// </summary>
		public override void Dispose()
		{
			SaveColumns();
			if (ParameterManager.ExistsParameter<LockchartKeyListParameter>()) { var lockchartKeyListParameter = ParameterManager.GetParameter<LockchartKeyListParameter>(); }
			if (ParameterManager.ExistsParameter<LockchartCylinderListParameter>()) { var lockchartCylinderListParameter = ParameterManager.GetParameter<LockchartCylinderListParameter>(); }
		}

		/// <summary>
		/// Each service property resolves from `ServiceLocator.Current` on first read and caches
		/// the result in its field; later reads reuse the cached instance. Only
		/// `KeyListLockchartService` is public.
		/// </summary>
		private IConfigurationService ConfigurationService { get { return configurationService ?? (configurationService = ServiceLocator.Current.GetService<IConfigurationService>()); } }
		private IColumnsActions ColumnsActions { get { return columnsActions ?? (columnsActions = ServiceLocator.Current.GetService<IColumnsActions>()); } }
		private ILockchartActions LockchartActions { get { return lockchartActions ?? (lockchartActions = ServiceLocator.Current.GetService<ILockchartActions>()); } }
		public IKeyListLockchartService KeyListLockchartService { get { return keyListLockchartService ?? (keyListLockchartService = ServiceLocator.Current.GetService<IKeyListLockchartService>()); } }
		private ICylinderListLockchartService CylinderListLockchartService { get { return cylinderListLockchartService ?? (cylinderListLockchartService = ServiceLocator.Current.GetService<ICylinderListLockchartService>()); } }
		private IKeyLinesService KeyLinesService { get { return keyLinesService ?? (keyLinesService = ServiceLocator.Current.GetService<IKeyLinesService>()); } }
		private IMechanicalKeysService MechanicalKeysService { get { return mechanicalKeysService ?? (mechanicalKeysService = ServiceLocator.Current.GetService<IMechanicalKeysService>()); } }
		private IKeyGroupsService KeyGroupsService { get { return keyGroupsService ?? (keyGroupsService = ServiceLocator.Current.GetService<IKeyGroupsService>()); } }
		private IElectronicKeysService ElectronicKeysService { get { return electronicKeysService ?? (electronicKeysService = ServiceLocator.Current.GetService<IElectronicKeysService>()); } }
		private ICLIQAPIActions CLIQAPIActions { get { return cliqApiActions ?? (cliqApiActions = ServiceLocator.Current.GetService<ICLIQAPIActions>()); } }
		private IUserConfigurationService UserConfigurationService { get { return userConfigurationService ?? (userConfigurationService = ServiceLocator.Current.GetService<IUserConfigurationService>()); } }
		private ICylindersService CylindersService { get { return cylindersService ?? (cylindersService = ServiceLocator.Current.GetService<ICylindersService>()); } }
		private ICylinderGroupsService CylinderGroupsService { get { return cylinderGroupsService ?? (cylinderGroupsService = ServiceLocator.Current.GetService<ICylinderGroupsService>()); } }
		private IAlertManager AlertManager { get { return alertManager ?? (alertManager = ServiceLocator.Current.GetService<IAlertManager>()); } }
		public double SplitterLeft { get { return splitterLeft; } set { splitterLeft = value; Changed(nameof(SplitterLeft)); } }
		public double SplitterTop { get { return splitterTop; } set { splitterTop = value; Changed(nameof(SplitterTop)); } }

		/// <summary>
		/// Replacing a columns model raises notification; changes inside the same model do not pass
		/// through these setters.
		/// </summary>
		public ColumnsDataModel VerticalColumns { get { return verticalColumns; } set { verticalColumns = value; Changed(nameof(VerticalColumns)); } }
		public ColumnsDataModel HorizontalColumns { get { return horizontalColumns; } set { horizontalColumns = value; Changed(nameof(HorizontalColumns)); } }

		public bool HeaderLegendExpanded { get { return headerLegendExpanded; } set { headerLegendExpanded = value; Changed(nameof(HeaderLegendExpanded)); } }

		/// <summary>
		/// Assigning a new collection raises notification for bindings; adding or removing items in
		/// the existing collection notifies through `ObservableCollection` itself.
		/// </summary>
		public ObservableCollection<object> HorizontalItems
		{
			get { return horizontalItems; }
			set
			{
				horizontalItems = value;
				Changed(nameof(HorizontalItems));
			}
		}
		public object SelectedHorizontalItem
		{
			get { return selectedHorizontalItem; }
			set
			{
				// Pause checks apply only to non-null values. Flipped means this axis shows keys,
				// so key-changed, flipped-key-changed and notify mode block it. Otherwise it shows
				// cylinders, and only the cylinder-changed flag blocks it.
				if (value is not null)
				{
					if (UserConfigurationService.UserConfiguration.Lockchart.Flipped)
					{
						if (isKeyChangedEventPaused || isFlippedKeyChangedEventPaused || isInNotifyMode)
							return;
					}
					else
					{
						if (isCylinderChangedEventPaused)
							return;
					}
				}

				// Both operands are typed as object, so this is a reference comparison.
				// Re-selecting the same instance does nothing, and null can never clear the
				// selection through this setter.
				if (value is null || selectedHorizontalItem == value)
					return;

				if (value is KeyListItemAdapter)
					tempIndexOfSelectedHorizontalItemHelpProperty = HorizontalItems.IndexOf(value);

				selectedHorizontalItem = value;
				// The controller is updated before `Changed` fires, so anything reacting to the
				// notification already sees the new item on the controller.
				LockchartController.SelectedLockchartHorizontalItem = value;
				Changed(nameof(SelectedHorizontalItem));

				if (UserConfigurationService.UserConfiguration.Lockchart.Flipped)
				{
					if (SelectedHorizontalItem is not null)
					{
						// The casts rely on the horizontal items being key or cylinder adapters;
						// the type test only rules out the other adapter.
						if (SelectedHorizontalItem is not CylinderListItemAdapter)
						{
							// Name and marking are joined by a newline, with nulls dropped. Name
							// "A1" with a null marking gives "A1"; with marking "M7" it gives
							// "A1\nM7". An empty marking is not null, so "A1" plus "" gives
							// "A1\n".
							SelectedKeyText = string.Join("\n", new string[] { ((KeyListItemAdapter)SelectedHorizontalItem).Name, ((KeyListItemAdapter)SelectedHorizontalItem).Marking }.Where(x => x is not null));
							SelectedKeyHolderText = ((KeyListItemAdapter)SelectedHorizontalItem).KeyHolderFullName;
						}
					}
				}
				else
				{
					if (SelectedHorizontalItem is not null)
					{
						if (SelectedHorizontalItem is not KeyListItemAdapter)
						{
							// Same join as for keys: nulls are skipped, empty strings are kept.
							SelectedCylinderText = string.Join("\n", new string[] { ((CylinderListItemAdapter)SelectedHorizontalItem).Name, ((CylinderListItemAdapter)SelectedHorizontalItem).Marking }.Where(x => x is not null));
						}
					}
				}
			}
		}
		public ObservableCollection<object> VerticalItems
		{
			get { return verticalItems; }
			set
			{
				verticalItems = value;
				Changed(nameof(VerticalItems));
			}
		}
		/// <summary>
		/// Unlike the horizontal setter, there is no same-instance check. Reassigning the current
		/// item pushes it to the controller and raises notification again; null is ignored
		/// entirely.
		/// </summary>
		public object SelectedVerticalItem
		{
			get { return selectedVerticalItem; }
			set
			{
				if (value is not null)
				{
					// Flipped means this axis shows cylinders, so only the cylinder-changed flag
					// blocks it. Unflipped means it shows keys, blocked by key-changed or notify
					// mode. The flipped-key flag is not consulted on this axis.
					if (UserConfigurationService.UserConfiguration.Lockchart.Flipped)
					{
						if (isCylinderChangedEventPaused)
							return;
					}
					else
					{
						if (isKeyChangedEventPaused || isInNotifyMode)
							return;
					}

					selectedVerticalItem = value;
					// Mirrors the horizontal setter: the controller gets the item before bindings
					// are notified.
					LockchartController.SelectedLockchartVerticalItem = value;
					Changed(nameof(SelectedVerticalItem));

					if (UserConfigurationService.UserConfiguration.Lockchart.Flipped)
					{
						if (SelectedVerticalItem is not null)
						{
							if (SelectedVerticalItem is not KeyListItemAdapter)
							{
								// Fills the cylinder text only; key holder text is left as it was.
								SelectedCylinderText = string.Join("\n", new string[] { ((CylinderListItemAdapter)SelectedVerticalItem).Name, ((CylinderListItemAdapter)SelectedVerticalItem).Marking }.Where(x => x is not null));
							}
						}
					}
					else
					{
						if (SelectedVerticalItem is not null)
						{
							if (SelectedVerticalItem is not CylinderListItemAdapter)
							{
								// Key selection also refreshes the holder's full name. The name
								// and marking join follows the same null-skipping rule as above.
								SelectedKeyText = string.Join("\n", new string[] { ((KeyListItemAdapter)SelectedVerticalItem).Name, ((KeyListItemAdapter)SelectedVerticalItem).Marking }.Where(x => x is not null));
								SelectedKeyHolderText = ((KeyListItemAdapter)SelectedVerticalItem).KeyHolderFullName;
							}
						}
					}
				}
			}
		}
		/// <summary>
		/// Both are read-only views of the instances built in the constructor; nothing in this
		/// class reassigns them.
		/// </summary>
		public ILockchartDataProvider AccessesDataProvider { get { return accessesDataProvider; } }
		public ILockchartDataEditor AccessesDataEditor { get { return accessesDataEditor; } }
	}
}
