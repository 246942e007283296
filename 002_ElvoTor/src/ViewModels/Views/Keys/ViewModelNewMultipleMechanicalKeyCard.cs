/*
 * Collects the settings for creating several mechanical keys at once in one key line: the
 * quantity, a name, the first number and the step between numbers. The key line comes only from
 * SetupNewMechanicalKeyParameter. The values start at 1, empty, 1 and 1, and each setter raises
 * Changed so the view and the Save check follow every edit. Save closes the view and then passes
 * all values to CreateMultipleMechanicalKey.
 */
using ElvoTor.Actions.Interfaces;
using ElvoTor.Managers.Views.Commands.CommandsParameters;
using ElvoTor.Parameters.Keys;
using ElvoTor.Utils.Commands;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Bases;
using System.Windows.Input;

namespace ElvoTor.ViewModels.Views.Keys
{
    /// <summary>
    /// Card of several new mechanical keys of the key line given in SetupNewMechanicalKeyParameter:
    /// how many, their name and the numbers they count from and by; the mechanical key actions
    /// create them on save.
    /// </summary>
    public class ViewModelNewMultipleMechanicalKeyCard : ViewModelBase
    {
        #region Fields
        /// <summary>
        /// Stays 0 when there is no SetupNewMechanicalKeyParameter, and nothing else here sets it,
        /// so Save then stays disabled.
        /// </summary>
        private int _idKeyLine;
        private int _quantity = 1;
        private string _name = "";
        private int _initialPoint = 1;
        private int _interval = 1;
        #endregion

        #region Splash Methods
        public override void DeferredConstructor()
        {
            if (ParameterManager.ExistsParameter<SetupNewMechanicalKeyParameter>())
            {
                _idKeyLine = ParameterManager.GetParameter<SetupNewMechanicalKeyParameter>().IDKeyLine;
            }

            // Quantity and Interval must be positive. InitialPoint may be any value, including 0
            // or a negative number.
            SaveCommand = new RelayCommand(OnSaveCommand, parameter => _idKeyLine != 0 && Quantity > 0 && Interval > 0 && !string.IsNullOrWhiteSpace(Name));
            CloseViewCommandParams = new CloseViewCommandParams(ViewID);
            CloseVisible = true;
        }
        #endregion

        #region UI Binding Methods
        public int Quantity
        {
            get { return _quantity; }
            set { _quantity = value; Changed(nameof(Quantity)); }
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; Changed(nameof(Name)); }
        }

        public int InitialPoint
        {
            get { return _initialPoint; }
            set { _initialPoint = value; Changed(nameof(InitialPoint)); }
        }

        public int Interval
        {
            get { return _interval; }
            set { _interval = value; Changed(nameof(Interval)); }
        }

        public ICommand SaveCommand { get; private set; }
        #endregion

        #region Private Methods
        private void OnSaveCommand(object parameter)
        {
            // The view is closed before the keys are created, unlike the single-key card, which
            // creates first and then closes.
            ViewManager.CloseView(ViewID);
            ServiceLocator.Current.GetService<IMechanicalKeyActions>().CreateMultipleMechanicalKey(Quantity, _idKeyLine, Name, InitialPoint, Interval);
        }
        #endregion
    }
}
