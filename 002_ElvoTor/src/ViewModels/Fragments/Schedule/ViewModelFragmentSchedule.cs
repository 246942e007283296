/*
 * View model for a schedule editing fragment where the user picks between a standard schedule and
 * an advanced schedule made of editable slots. Both construction paths wire the commands, then
 * read a SetupKeyScheduleParameter from ParameterManager, copy its mode and data, cast the data to
 * the matching schedule object and set the matching tab flag, and finally build the weekday list.
 * ScheduleMode and ScheduleData always follow the active tab, and RefreshBindings pushes all of
 * this state to the view. The Tab and Shift+Tab commands steer keyboard focus through the rows of
 * advanced slots. GotFocus tracks which slot is selected, and the delete command depends on that
 * selection.
 */
using ElvoTor.CustomControls.Buttons;
using ElvoTor.DataModel.SubModel.Schedules;
using ElvoTor.Parameters.KeySchedules;
using ElvoTor.Types.Schedules;
using ElvoTor.Utils.Commands;
using ElvoTor.Utils.DateAndTimes;
using ElvoTor.Utils.Limits;
using ElvoTor.Utils.MemoryManagement;
using ElvoTor.ViewModels.Bases;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using Telerik.Windows.Controls;

namespace ElvoTor.ViewModels.Fragments.Schedule
{
    public class ViewModelFragmentSchedule : ViewModelFragment
    {
        private CultureInfo _cultureInfo;
        private KeyStandardSchedule _keyStandardSchedule;
        private KeyAdvancedSchedule _keyAdvancedSchedule;
        private ObservableCollection<ScheduleDayOfWeek> _scheduleDayOfWeekList;
        private bool _standardTabActive;
        private bool _advancedTabActive;
        private KeyAdvancedScheduleSlot _selectedItem;
        private KeyScheduleDesignMode _designMode;
        private bool _allowAdvancedSchedule;
        private KeyScheduleMode _scheduleMode;
        /// <summary>
        /// Holds whichever schedule object belongs to the active tab: KeyStandardSchedule in
        /// standard mode, KeyAdvancedSchedule in advanced mode.
        /// </summary>
        private object _scheduleData;

        private ICommand _addKeyAdvancedScheduleSlotCommand;
        private ICommand _deleteKeyAdvancedScheduleSlotCommand;
        private ICommand _tabCommand;
        private ICommand _shiftTabCommand;

        /// <summary>
        /// The order matters: commands exist before any binding can use them, and the parameter is
        /// applied before the weekday list and extra components are set up.
        /// </summary>
        public ViewModelFragmentSchedule() : base()
        {
            SetupCommands();
            ApplyScheduleParameter();
            SetupScheduleDayOfWeekList();
            InitializeAdditionalComponents();
        }

        /// <summary>
        /// Repeats the constructor sequence, so each call replaces the command instances and
        /// rebuilds the weekday list from the current parameter.
        /// </summary>
        public override void DeferredConstructor()
        {
            SetupCommands();
            ApplyScheduleParameter();
            SetupScheduleDayOfWeekList();
            InitializeAdditionalComponents();
        }

        /// <summary>
        /// Disposes the base first, then tears down the additional components, and requests a
        /// memory flush as the final step.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            DeinitializeAdditionalComponents();

            if (ParameterManager.ExistsParameter<SetupKeyScheduleParameter>())
            {
                SetupKeyScheduleParameter setupKeyScheduleParameter = ParameterManager.GetParameter<SetupKeyScheduleParameter>();

            }

            new MemoryManagement().FlushMemory();
        }
        #region [   VARIABLE   ]
        /// <summary>
        /// Built once, on the first read. Later changes to the thread's current culture do not
        /// reach this instance.
        /// </summary>
        public CultureInfo CultureToUse
        {
            get
            {
                if (_cultureInfo == null)
                {
                    SetupCultureInfoToUse();
                }

                return _cultureInfo;
            }
        }
        /// <summary>
        /// The lazy getter never returns null. Assigning null just makes the next read create a
        /// fresh, default schedule.
        /// </summary>
        public KeyStandardSchedule KeyStandardSchedule
        {
            get
            {
                if (_keyStandardSchedule == null)
                {
                    _keyStandardSchedule = new KeyStandardSchedule();
                }

                return _keyStandardSchedule;
            }
            set
            {
                _keyStandardSchedule = value;
                Changed("KeyStandardSchedule");
            }
        }
        public KeyAdvancedSchedule KeyAdvancedSchedule
        {
            get
            {
                if (_keyAdvancedSchedule == null)
                {
                    _keyAdvancedSchedule = new KeyAdvancedSchedule();
                }

                return _keyAdvancedSchedule;
            }
            set
            {
                _keyAdvancedSchedule = value;
                Changed("KeyAdvancedSchedule");
            }
        }
        /// <summary>
        /// This plain setter raises no change notification. GotFocus and SetTabPlacement call
        /// Changed("SelectedItem") themselves.
        /// </summary>
        public KeyAdvancedScheduleSlot SelectedItem
        {
            get { return _selectedItem; }
            set { _selectedItem = value; }
        }
        public KeyScheduleDesignMode DesignMode
        {
            get { return _designMode; }
            set { _designMode = value; }
        }
        public Boolean AllowAdvancedSchedule
        {
            get { return _allowAdvancedSchedule; }
            set { _allowAdvancedSchedule = value; }
        }
        /// <summary>
        /// ScheduleMode, ScheduleData, DesignMode and AllowAdvancedSchedule raise no notifications
        /// when set. RefreshBindings raises them for mode and data.
        /// </summary>
        public KeyScheduleMode ScheduleMode
        {
            get { return _scheduleMode; }
            set { _scheduleMode = value; }
        }
        public Object ScheduleData
        {
            get { return _scheduleData; }
            set { _scheduleData = value; }
        }
        /// <summary>
        /// Always populated by SetupScheduleDayOfWeekList during construction; the lazy creation
        /// only covers reads that happen earlier.
        /// </summary>
        public ObservableCollection<ScheduleDayOfWeek> ScheduleDayOfWeekList
        {
            get
            {
                if (_scheduleDayOfWeekList == null)
                {
                    _scheduleDayOfWeekList = new ObservableCollection<ScheduleDayOfWeek>();
                }

                return _scheduleDayOfWeekList;
            }
        }
        public ICommand AddKeyAdvancedScheduleSlotCommand
        {
            get { return _addKeyAdvancedScheduleSlotCommand; }
            set { _addKeyAdvancedScheduleSlotCommand = value; }
        }
        public ICommand DeleteKeyAdvancedScheduleSlotCommand
        {
            get { return _deleteKeyAdvancedScheduleSlotCommand; }
            set { _deleteKeyAdvancedScheduleSlotCommand = value; }
        }
        public ICommand TabCommand
        {
            get { return _tabCommand; }
            set { _tabCommand = value; }
        }
        public ICommand ShiftTabCommand
        {
            get { return _shiftTabCommand; }
            set { _shiftTabCommand = value; }
        }
        /// <summary>
        /// Setting true moves away from the advanced schedule. If that schedule holds data the user
        /// is told, and then mode and data are pointed at the standard object. Setting false only
        /// stores the flag.
        /// </summary>
        public bool StandardTabActive
        {
            get { return _standardTabActive; }
            set
            {
                _standardTabActive = value;

                if (value)
                {
                    if (InformationWillBeLost(KeyScheduleMode.Advanced))
                    {
                        MessageDialogManager.ShowInformation(LanguageManager["ClearInformation"]);
                    }

                    ScheduleMode = KeyScheduleMode.Standard;
                    ScheduleData = KeyStandardSchedule;
                }

                Changed("StandardTabActive");

                RefreshBindings();

            }
        }
        /// <summary>
        /// Mirror of StandardTabActive. Activating this tab warns if the standard schedule holds
        /// data, then makes the advanced schedule the active mode and data.
        /// </summary>
        public bool AdvancedTabActive
        {
            get { return _advancedTabActive; }
            set
            {
                _advancedTabActive = value;

                if (value)
                {
                    if (InformationWillBeLost(KeyScheduleMode.Standard))
                    {
                        MessageDialogManager.ShowInformation(LanguageManager["ClearInformation"]);
                    }

                    ScheduleMode = KeyScheduleMode.Advanced;
                    ScheduleData = KeyAdvancedSchedule;
                }

                Changed("AdvancedTabActive");

                RefreshBindings();
            }

        }
        #endregion

        #region [   SETUP   ]
        /// <summary>
        /// A refresh only rebuilds the weekday list; the schedule parameter is not applied again.
        /// </summary>
        public override void Refresh()
        {
            SetupScheduleDayOfWeekList();
        }
        public void SetupParameter()
        {
            ApplyScheduleParameter();
            SetupScheduleDayOfWeekList();
        }
        /// <summary>
        /// Requires that ScheduleData's runtime type matches ScheduleMode, or the cast throws.
        /// Example: with mode Advanced, the data must be a KeyAdvancedSchedule. If the mode is
        /// neither value, the tabs are left as they are.
        /// </summary>
        private void ApplyScheduleParameter()
        {
            if (!ParameterManager.ExistsParameter<SetupKeyScheduleParameter>())
            {
                return;
            }

            SetupKeyScheduleParameter setupKeyScheduleParameter = ParameterManager.GetParameter<SetupKeyScheduleParameter>();

            DesignMode = setupKeyScheduleParameter.DesignMode;
            AllowAdvancedSchedule = setupKeyScheduleParameter.AllowAdvancedSchedule;
            ScheduleMode = setupKeyScheduleParameter.ScheduleMode;
            ScheduleData = setupKeyScheduleParameter.ScheduleData;

            if (ScheduleMode == KeyScheduleMode.Standard)
            {
                // The schedule is assigned before the tab flag. The StandardTabActive setter
                // copies KeyStandardSchedule back into ScheduleData, so the reverse order would
                // replace the parameter's data with the previous object.
                KeyStandardSchedule = (KeyStandardSchedule)ScheduleData;
                StandardTabActive = true;
                AdvancedTabActive = false;
            }

            if (ScheduleMode == KeyScheduleMode.Advanced)
            {
                KeyAdvancedSchedule = (KeyAdvancedSchedule)ScheduleData;
                StandardTabActive = false;
                AdvancedTabActive = true;
            }

            RefreshBindings();

        }
        /// <summary>
        /// Raises notifications for the six state properties, then has each advanced slot refresh
        /// its own bindings. The lazy getter guarantees that KeyAdvancedSchedule exists here.
        /// </summary>
        public void RefreshBindings()
        {
            Changed("ScheduleMode");
            Changed("KeyStandardSchedule");
            Changed("KeyAdvancedSchedule");
            Changed("ScheduleData");
            Changed("StandardTabActive");
            Changed("AdvancedTabActive");


            foreach (KeyAdvancedScheduleSlot keyAdvancedScheduleSlot in KeyAdvancedSchedule.Slots)
            {
                keyAdvancedScheduleSlot.RefreshBindings();
            }
        }
        #endregion

        #region [   TV   ]
        /// <summary>
        /// Focus handler for the time pickers and combo boxes inside a slot row. It reads the slot
        /// from the control's DataContext and moves focus to the row's parent Grid. For a combo box
        /// it also opens the drop-down, and an InvalidOperationException from that attempt is
        /// ignored.
        /// </summary>
        public void GotFocus(object sender, RoutedEventArgs e)
        {
            KeyAdvancedScheduleSlot keyAdvancedScheduleSlotClicked = new KeyAdvancedScheduleSlot();

            if (sender is RadTimePicker)
            {
                keyAdvancedScheduleSlotClicked = ((RadTimePicker)sender).DataContext as KeyAdvancedScheduleSlot;
                ((sender as RadTimePicker).Parent as System.Windows.Controls.Grid).Focus();
            }

            if (sender is RadComboBox)
            {
                keyAdvancedScheduleSlotClicked = ((RadComboBox)sender).DataContext as KeyAdvancedScheduleSlot;
                ((sender as RadComboBox).Parent as System.Windows.Controls.Grid).Focus();

                try
                {
                    ((RadComboBox)sender).IsDropDownOpen = true;
                }
                catch (InvalidOperationException)
                {

                }
            }

            // Matches slots by hash code. If several slots match, the last one in the list becomes
            // SelectedItem. If none match, the selection is left unchanged.
            foreach (KeyAdvancedScheduleSlot keyAdvancedScheduleSlot in KeyAdvancedSchedule.Slots)
            {
                if (keyAdvancedScheduleSlot.GetHashCode().Equals(keyAdvancedScheduleSlotClicked.GetHashCode()))
                {
                    SelectedItem = keyAdvancedScheduleSlot;
                }

            }

            Changed("SelectedItem");

        }
        /// <summary>
        /// Answers for the mode being left: Standard checks the standard schedule, and any other
        /// value checks the advanced schedule.
        /// </summary>
        public bool InformationWillBeLost(KeyScheduleMode mode)
        {
            if (mode == KeyScheduleMode.Standard)
            {
                if (KeyStandardSchedule.HasInformation())
                {
                    return true;
                }
            }
            else
            {
                if (KeyAdvancedSchedule.HasInformation())
                {
                    return true;
                }
            }

            return false;
        }
        /// <summary>
        /// Tab handling, active only on the advanced tab. Focus first moves to the next element.
        /// </summary>
        private void SetTabPlacement(object obj)
        {
            if (!AdvancedTabActive)
            {
                return;
            }

            TraversalRequest request = new TraversalRequest(FocusNavigationDirection.Next);
            UIElement keyboradFocused = Keyboard.FocusedElement as UIElement;

            if (keyboradFocused != null)
            {
                keyboradFocused.MoveFocus(request);
            }

            // The comparison uses the exact type, so subclasses of ImageButton do not match. When
            // focus lands on that button, the original element is moved Previous, Down and Right,
            // and a synthetic Tab KeyDown event is raised on it.
            if ((Keyboard.FocusedElement as UIElement).GetType() == typeof(ImageButton))
            {
                request = new TraversalRequest(FocusNavigationDirection.Previous);
                keyboradFocused.MoveFocus(request);

                request = new TraversalRequest(FocusNavigationDirection.Down);
                keyboradFocused.MoveFocus(request);

                request = new TraversalRequest(FocusNavigationDirection.Right);
                keyboradFocused.MoveFocus(request);

                // The Tab key is sent through Keyboard.KeyDownEvent so that handlers listening for
                // keyboard input on this element treat it as a real Tab press.
                keyboradFocused.RaiseEvent(new KeyEventArgs(Keyboard.PrimaryDevice, new HwndSource(0, 0, 0, 0, 0, "", IntPtr.Zero), 0, Key.Tab) { RoutedEvent = Keyboard.KeyDownEvent });

                Changed("SelectedItem");
            }
        }
        /// <summary>
        /// Shift+Tab handling, active only on the advanced tab. The selected slot is captured
        /// before any focus moves, so later comparisons use the row that was selected when the key
        /// was pressed.
        /// </summary>
        private async void ShiftTabPlacement(object obj)
        {
            //Se a aba de Schedule nao estiver ativa, não faz nada.
            if (!AdvancedTabActive)
            {
                return;
            }

            TraversalRequest request = null;
            UIElement keyboradFocused = null;

            KeyAdvancedScheduleSlot selectedSlot = SelectedItem;

            //THIS METODS IS NOT OBVIOUS, PLEASE DONT TOUCH =) 
            request = new TraversalRequest(FocusNavigationDirection.Previous);
            keyboradFocused = Keyboard.FocusedElement as UIElement;

            if (keyboradFocused != null)
            {
                keyboradFocused.MoveFocus(request);
            }

            // Only acts when the Previous move lands exactly on a ListViewItem. The original
            // element is then moved Up.
            if ((Keyboard.FocusedElement as UIElement).GetType() == typeof(System.Windows.Controls.ListViewItem))
            {
                request = new TraversalRequest(FocusNavigationDirection.Up);
                keyboradFocused.MoveFocus(request);

                // Awaiting gives the dispatcher time to apply the pending focus change before
                // Keyboard.FocusedElement is read again.
                await Task.Delay(10);

                keyboradFocused = Keyboard.FocusedElement as UIElement;

                if(keyboradFocused is System.Windows.Controls.ListViewItem listViewItem)
                {
                    // If the row now focused holds the captured slot, focus steps forward once
                    // into that row and the method stops.
                    if(listViewItem.Content == (object)selectedSlot)
                    {
                        request = new TraversalRequest(FocusNavigationDirection.Next);
                        keyboradFocused.MoveFocus(request);

                        return;
                    }
                }

                // In every other case focus steps Next four times, each step starting from the
                // element focused at that moment, with a short wait between steps.
                request = new TraversalRequest(FocusNavigationDirection.Next);
                keyboradFocused.MoveFocus(request);


                await Task.Delay(10);

                keyboradFocused = Keyboard.FocusedElement as UIElement;

                request = new TraversalRequest(FocusNavigationDirection.Next);
                keyboradFocused.MoveFocus(request);



                await Task.Delay(10);

                keyboradFocused = Keyboard.FocusedElement as UIElement;

                request = new TraversalRequest(FocusNavigationDirection.Next);
                keyboradFocused.MoveFocus(request);



                await Task.Delay(10);

                keyboradFocused = Keyboard.FocusedElement as UIElement;

                request = new TraversalRequest(FocusNavigationDirection.Next);
                keyboradFocused.MoveFocus(request);
            }
        }
        /// <summary>
        /// Works on a new copy of the current culture, so changes affect only this instance and not
        /// the thread's culture. The short time pattern is copied before
        /// DateAndTimeCultureInfoModifier adjusts the copy.
        /// </summary>
        private void SetupCultureInfoToUse()
        {
            _cultureInfo = new CultureInfo(CultureInfo.CurrentCulture.Name);
            _cultureInfo.DateTimeFormat.ShortTimePattern = CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern;
            new DateAndTimeCultureInfoModifier().SetupCultureInfo(_cultureInfo);
        }
        #endregion

        #region [   COMMAND   ]
        /// <summary>
        /// Asks ApplicationLimits whether another slot is allowed. If not, the user sees a message
        /// and the list stays unchanged; otherwise a default slot is appended.
        /// </summary>
        private void AddKeyAdvancedScheduleSlotAction(object obj)
        {
            if (!ApplicationLimits.Current.CanCreateKeyAdvancedScheduleSlot(KeyAdvancedSchedule))
            {
                MessageDialogManager.ShowInformation(LanguageManager["LimitApplicationIsUsedInTheFileLimit"]);
                return;
            }

            KeyAdvancedSchedule.Slots.Add(new KeyAdvancedScheduleSlot());
        }
        private bool DeleteKeyAdvancedScheduleSlotCondition(object obj)
        {
            if (SelectedItem == null)
            {
                return false;
            }

            return true;
        }
        /// <summary>
        /// The condition is checked again because Execute can be called without CanExecute being
        /// consulted.
        /// </summary>
        private void DeleteKeyAdvancedScheduleSlotAction(object obj)
        {
            if (!DeleteKeyAdvancedScheduleSlotCondition(obj))
            {
                return;
            }

            KeyAdvancedSchedule.Slots.Remove(SelectedItem);
        }
        #endregion

        #region [   AISC   ]
        /// <summary>
        /// Replaces the collection with a new instance each time. It lists every ScheduleDayOfWeek
        /// value except Always, ordered by underlying value.
        /// </summary>
        private void SetupScheduleDayOfWeekList()
        {
            _scheduleDayOfWeekList = new ObservableCollection<ScheduleDayOfWeek>();

            foreach (ScheduleDayOfWeek scheduleDayOfWeek in Enum.GetValues(typeof(ScheduleDayOfWeek)))
            {
                if (scheduleDayOfWeek.Equals(ScheduleDayOfWeek.Always))
                {
                    continue;
                }

                _scheduleDayOfWeekList.Add(scheduleDayOfWeek);

            }
        }
        /// <summary>
        /// Only the delete command has a CanExecute predicate. The add, Tab and Shift+Tab commands
        /// can always execute.
        /// </summary>
        private void SetupCommands()
        {
            AddKeyAdvancedScheduleSlotCommand = new RelayCommand(new Action<object>(AddKeyAdvancedScheduleSlotAction)); 
            DeleteKeyAdvancedScheduleSlotCommand = new RelayCommand(new Action<object>(DeleteKeyAdvancedScheduleSlotAction), new Func<object, bool>(DeleteKeyAdvancedScheduleSlotCondition));

            TabCommand = new RelayCommand(new Action<object>(SetTabPlacement));
            ShiftTabCommand = new RelayCommand(new Action<object>(ShiftTabPlacement));

        }

        #endregion

        #region [   AAC   ]
        /// <summary>
        /// Runs last in both construction paths. DeinitializeAdditionalComponents is its
        /// counterpart and runs during Dispose.
        /// </summary>
        private void InitializeAdditionalComponents()
        {

        }
        private void DeinitializeAdditionalComponents()
        {

        }
        #endregion 
    }
}
