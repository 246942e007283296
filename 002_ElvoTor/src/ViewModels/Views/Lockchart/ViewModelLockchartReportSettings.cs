/*
 * Backs a dialog that picks a rectangular range of a lockchart for a report. DeferredConstructor
 * builds the commands and then LoadParameters reads a selection parameter. That parameter carries
 * the horizontal and vertical item lists and a zero-based selection, which becomes one-based
 * bounds and a starting mode of Complete or SelectedAccesses. The mode setters reset or restore
 * the four bounds. Validation stays off until GenerateReport first runs; after that both the
 * IDataErrorInfo indexer and the command's CanExecute check the bounds, and a valid run posts a
 * result parameter and closes the view.
 */
using ElvoTor.DataModel.Validators.DataModel;
using ElvoTor.Managers.Views.Commands.CommandsParameters;
using ElvoTor.Parameters.Lockchart;
using ElvoTor.Utils.Commands;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Bases;
using ElvoTor.Services.Interfaces;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Input;

namespace ElvoTor.ViewModels.Views.Lockchart
{
    public class ViewModelLockchartReportSettings : ViewModelBase, IDataErrorInfo
    {
        #region Variables
        #region Private

        /// <summary>
        /// One-based range bounds: X is limited by the vertical item count and Y by the horizontal
        /// item count.
        /// </summary>
        private int _InitialXPoint;
        private int _InitialYPoint;
        private int _FinalXPoint;
        private int _FinalYPoint;

        private bool _CompleteChecked;
        private bool _SelectedAccessesChecked;
        private bool _FromToChecked;
        private bool _LockchartFlipped;
        private bool _SelectionEnabled;

        /// <summary>
        /// Item lists taken from the selection parameter; their Count gives the upper bounds, so
        /// they must be assigned before FinalXPoint, FinalYPoint or CompleteChecked are set.
        /// </summary>
        public ObservableCollection<object> _HorizontalItems;
        public ObservableCollection<object> _VerticalItems;

        /// <summary>
        /// Snapshot of the loaded selection, restored when SelectedAccessesChecked becomes true; if
        /// loading took the complete branch these stay 0, and restoring 0 goes through the setters
        /// as 1 or the full count.
        /// </summary>
        private int _OldInitialXPoint;
        private int _OldInitialYPoint;
        private int _OldFinalXPoint;
        private int _OldFinalYPoint;

        /// <summary>
        /// False until GenerateReport first runs, so no errors show before the user tries to
        /// generate.
        /// </summary>
        private bool _Validate;

        #endregion Private
      
        #endregion Variables

        public ViewModelLockchartReportSettings() { }

        public override void DeferredConstructor()
        {
            InitializeCommands();
            LoadParameters();
            LoadButtons();
        }

        public override void Dispose()
        {

        }

        public int InitialXPoint
        {
            get { return _InitialXPoint; }
            // Zero becomes 1; negative values are kept and later rejected by Validate as below 1.
            set { 
                if(value != 0)
                {
                    _InitialXPoint = value;
                }
                else
                {
                    _InitialXPoint = 1;
                }
                Changed("InitialXPoint"); 
            }
        }

        public int InitialYPoint
        {
            get { return _InitialYPoint; }
            set { 
                if(value != 0)
                {
                    _InitialYPoint = value;
                }
                else
                {
                    _InitialYPoint = 1;
                }
                Changed("InitialYPoint"); 
            }
        }

        public int FinalXPoint
        {
            get { return _FinalXPoint; }
            set {
                // Zero means the full width, e.g. 0 with 12 vertical items stores 12.
                if (value != 0)
                {
                    _FinalXPoint = value;
                }
                else
                {
                    _FinalXPoint = _VerticalItems.Count;
                }
                Changed("FinalXPoint"); }
        }

        public int FinalYPoint
        {
            get { return _FinalYPoint; }
            set {
                // Zero means the full height, taken from the horizontal item count.
                if (value != 0)
                {
                    _FinalYPoint = value;
                }
                else
                {
                    _FinalYPoint = _HorizontalItems.Count;
                }
                Changed("FinalYPoint"); }
        }

        public bool CompleteChecked
        {
            get { return _CompleteChecked; }
            set {
                // True selects the whole chart, 1 to the vertical count in X and 1 to the
                // horizontal count in Y; false leaves the bounds as they are.
                if (value)
                {
                    InitialXPoint = 1;
                    InitialYPoint = 1;
                    FinalXPoint = _VerticalItems.Count;
                    FinalYPoint = _HorizontalItems.Count;
                }
                _CompleteChecked = value;
                Changed("CompleteChecked");
                Changed("RangeVisible");
            }
        }

        public bool SelectedAccessesChecked
        {
            get { return _SelectedAccessesChecked; }
            set {
                // True restores the bounds captured by LoadParameters, discarding any edits made
                // in another mode.
                if (value)
                {
                    InitialXPoint = _OldInitialXPoint;
                    InitialYPoint = _OldInitialYPoint;
                    FinalXPoint = _OldFinalXPoint;
                    FinalYPoint = _OldFinalYPoint;
                }
                _SelectedAccessesChecked = value;
                Changed("SelectedAccessesChecked");
                Changed("RangeVisible");
            }
        }

        public bool FromToChecked
        {
            get { return _FromToChecked; }
            set { 
                _FromToChecked = value;
                Changed("FromToChecked");
                // RangeVisible is derived from FromToChecked, so every mode setter raises it to
                // keep the range inputs' visibility in step.
                Changed("RangeVisible");
            }
        }

        public bool LockchartFlipped
        {
            get => _LockchartFlipped;
            set { _LockchartFlipped = value; Changed("LockchartFlipped"); }
        }

        public bool SelectionEnabled
        {
            get { return _SelectionEnabled; }
            set { _SelectionEnabled = value;
                Changed("SelectionEnabled");
            }
        }

        /// <summary>
        /// The range inputs are shown only in FromTo mode.
        /// </summary>
        public bool RangeVisible
        {
            get { return FromToChecked; }
        }

        #region Private

        private void LoadParameters()
        {
            var _Parameter = ParameterManager.GetParameter<LockchartReportSelectionParameter>();
            _HorizontalItems = _Parameter.HorizontalItems;
            _VerticalItems = _Parameter.VerticalItems;
            // Parameter points are zero-based and gain 1 here. A selection is used when X or Y
            // differ between initial and final; when both are equal the whole chart is chosen.
            // E.g. (0,0)-(0,0) gives Complete, while (2,0)-(2,5) gives X 3..3 and Y 1..6.
            if (_Parameter.InitialXPoint != _Parameter.FinalXPoint)
            {
                InitialXPoint = _Parameter.InitialXPoint + 1;
                InitialYPoint = _Parameter.InitialYPoint + 1;
                FinalXPoint = _Parameter.FinalXPoint + 1;
                FinalYPoint = _Parameter.FinalYPoint + 1;

                _OldInitialXPoint = InitialXPoint;
                _OldInitialYPoint = InitialYPoint;
                _OldFinalXPoint = FinalXPoint;
                _OldFinalYPoint = FinalYPoint;

                // Selection mode is enabled only when a real selection was passed in; in the
                // complete branch it stays false.
                SelectionEnabled = true;
                // Reapplies the snapshot just taken, so the bounds are unchanged and only the mode
                // flags update.
                SelectedAccessesChecked = true;
            } 
            else
            {
                if(_Parameter.InitialYPoint == _Parameter.FinalYPoint)
                {
                    InitialXPoint = 1;
                    InitialYPoint = 1;
                    FinalXPoint = _VerticalItems.Count;
                    FinalYPoint = _HorizontalItems.Count;

                    CompleteChecked = true;
                }
                else
                {
                    InitialXPoint = _Parameter.InitialXPoint + 1;
                    InitialYPoint = _Parameter.InitialYPoint + 1;
                    FinalXPoint = _Parameter.FinalXPoint + 1;
                    FinalYPoint = _Parameter.FinalYPoint + 1;

                    _OldInitialXPoint = InitialXPoint;
                    _OldInitialYPoint = InitialYPoint;
                    _OldFinalXPoint = FinalXPoint;
                    _OldFinalYPoint = FinalYPoint;

                    SelectionEnabled = true;
                    SelectedAccessesChecked = true;
                }
            }
            // The flip state is read from the user configuration, not from the selection
            // parameter.
            var _UserConfigurationService = ServiceLocator.Current.GetService<IUserConfigurationService>();
            LockchartFlipped = _UserConfigurationService.UserConfiguration.Lockchart.Flipped;
        }

        private void LoadButtons()
        {
            CloseVisible = true;
        }

        /// <summary>
        /// Raising the bound properties again makes bindings re-query the indexer, so errors appear
        /// once _Validate is on.
        /// </summary>
        private void Controls()
        {
            Changed("InitialXPoint");
            Changed("InitialYPoint");
            Changed("FinalXPoint");
            Changed("FinalYPoint");
        }

        #endregion

        #region Commands

        #region Private

        #region Commands

        #region GenerateReport
        public ICommand GenerateReportCommand { get; private set; }
        #endregion GenerateReport

        #endregion Commands

        #region Delegates

        private void InitializeCommands()
        {
            CloseViewCommandParams = new CloseViewCommandParams(ViewID, false);
            GenerateReportCommand = new RelayCommand(GenerateReport, GenerateReportCanExecute);
        }

        /// <summary>
        /// Before the first attempt the command is always enabled; afterwards it is enabled only
        /// while all four bounds pass, and each check also refreshes the error display.
        /// </summary>
        private bool GenerateReportCanExecute(object parameters)
        {
            if (!_Validate)
            {
                return true;
            }
            Controls();
            var _ValidatedResult = Validate();
            return _ValidatedResult.Validated;
        }

        private void GenerateReport(object parameters)
        {
            // Turns validation on for good, so from here on the indexer and CanExecute report
            // errors.
            _Validate = true;
            ForceToSaveFocusedElement();
            Controls();
            var _ValidatedResult = Validate();
            // On failure the first error found is shown and the dialog stays open.
            if (!_ValidatedResult.Validated)
            {
                MessageDialogManager.ShowError(_ValidatedResult.ValidationErrorMessage);
                return;
            }
            // Result arguments take the Y bounds before the X bounds, all still one-based.
            ParameterManager.AddParameter(new LockchartReportResultParameter(InitialYPoint, FinalYPoint, InitialXPoint, FinalXPoint));
            CloseViewCommand.Execute(CloseViewCommandParams);
        }

        /// <summary>
        /// Checks InitialX, InitialY, FinalX and FinalY in that order and returns the first
        /// failure; the starting result is overwritten at once by the first check.
        /// </summary>
        private CustomValidationResult Validate()
        {
            var _ValidationResult = new CustomValidationResult();
            _ValidationResult = Validate("InitialXPoint");
            if (_ValidationResult.Validated)
            {
                _ValidationResult = Validate("InitialYPoint");
            }
            if (_ValidationResult.Validated)
            {
                _ValidationResult = Validate("FinalXPoint");
            }
            if (_ValidationResult.Validated)
            {
                _ValidationResult = Validate("FinalYPoint");
            }
            return _ValidationResult;
        }

        /// <summary>
        /// Rules: each initial bound is at least 1 and not above its final bound, and each final
        /// bound is not above its item count. E.g. InitialXPoint 5 with FinalXPoint 3 fails;
        /// FinalYPoint 20 with 15 horizontal items fails. The Y checks reuse the X message keys.
        /// Before _Validate is set every name passes.
        /// </summary>
        public CustomValidationResult Validate(string columnName)
        {
            if(!_Validate)
            {
                return new CustomValidationResult();
            }
            switch (columnName)
            {
                case "InitialXPoint":
                    if(InitialXPoint < 1)
                    {
                        return new CustomValidationResult(LanguageManager["UC_LockchartReportSelection_ValidateLowXNumber"]);
                    }
                    else if(InitialXPoint > FinalXPoint) 
                    {
                        return new CustomValidationResult(LanguageManager["UC_LockchartReportSelection_ValidateGreaterThanXPointOne"]);
                    }
                    else
                    {
                        return new CustomValidationResult();
                    }
                case "InitialYPoint":
                    if (InitialYPoint < 1)
                    {
                        return new CustomValidationResult(LanguageManager["UC_LockchartReportSelection_ValidateLowXNumber"]);
                    }
                    else if (InitialYPoint > FinalYPoint)
                    {
                        return new CustomValidationResult(LanguageManager["UC_LockchartReportSelection_ValidateGreaterThanXPointOne"]);
                    }
                    else
                    {
                        return new CustomValidationResult();
                    }
                case "FinalXPoint":
                    if (FinalXPoint > _VerticalItems.Count)
                    {
                        return new CustomValidationResult(LanguageManager["UC_LockchartReportSelection_ErrorTotalLockchart"]);
                    }
                    else
                    {
                        return new CustomValidationResult();
                    }
                case "FinalYPoint":
                    if (FinalYPoint > _HorizontalItems.Count)
                    {
                        return new CustomValidationResult(LanguageManager["UC_LockchartReportSelection_ErrorTotalLockchart"]);
                    }
                    else
                    {
                        return new CustomValidationResult();
                    }
            }
            // Property names without a rule always pass.
            return new CustomValidationResult();
        }

        #endregion Delegates

        #endregion Private

        #endregion Commands

        #region IDataErrorInfo

        /// <summary>
        /// Returns null for a valid property so the binding shows no error, otherwise the localized
        /// message.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                var _ValidatedResult = Validate(columnName);
                if (!_ValidatedResult.Validated)
                {
                    return _ValidatedResult.ValidationErrorMessage;
                }
                return null;
            }
        }

        /// <summary>
        /// No object-level error is reported; all errors are per property.
        /// </summary>
        public string Error => null;

        #endregion IDataErrorInfo
    }
}
