/*
 * Form for creating several cylinders at once. The quantity, type, base name, starting value, step
 * and group are held in properties that raise change notifications. On save the view closes, and
 * the values are then passed unchanged to CreateMultipleCylinders. How names and numbers are
 * combined is left to that action; this view only checks that the quantity and step are positive
 * and the name is not blank.
 */
using ElvoTor.Actions.Interfaces;
using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.Managers.Views.Commands.CommandsParameters;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.Cylinders;
using ElvoTor.Utils.Commands;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Bases;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;

namespace ElvoTor.ViewModels.Views.Cylinders
{
    /// <summary>
    /// Card of several new cylinders: how many, their type, name, group and the numbers they count
    /// from and by; the cylinder actions create them on save.
    /// </summary>
    public class ViewModelNewMultipleCylinderCard : ViewModelBase
    {
        #region Fields
        /// <summary>
        /// Defaults are one cylinder of type E_, counting from 1 by 1. The name starts empty, which
        /// keeps save disabled until one is typed.
        /// </summary>
        private int _quantity = 1;
        private CylinderType _cylinderType = CylinderType.E_;
        private string _name = "";
        private int _initialPoint = 1;
        private int _interval = 1;
        private CylinderGroup _selectedCylinderGroup;
        #endregion

        #region Splash Methods
        public override void DeferredConstructor()
        {
            // The same type list as the single-cylinder card: every CylinderType except None.
            CylinderTypes = Enum.GetValues(typeof(CylinderType)).Cast<CylinderType>().Where(t => t != CylinderType.None).ToList();
            CylinderGroups = ServiceLocator.Current.GetService<ICylinderGroupsService>().GetCylinderGroupsBySystem(ProgramContext.Current.System.CurrentSystem.ID);

            // Quantity and Interval must be at least 1. InitialPoint is not checked, so zero or a
            // negative starting value is passed on as it is.
            SaveCommand = new RelayCommand(OnSaveCommand, parameter => Quantity > 0 && Interval > 0 && !string.IsNullOrWhiteSpace(Name));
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

        public CylinderType CylinderType
        {
            get { return _cylinderType; }
            set { _cylinderType = value; Changed(nameof(CylinderType)); }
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

        public List<CylinderType> CylinderTypes { get; private set; }

        public ObservableCollection<CylinderGroup> CylinderGroups { get; private set; }

        public CylinderGroup SelectedCylinderGroup
        {
            get { return _selectedCylinderGroup; }
            set { _selectedCylinderGroup = value; Changed(nameof(SelectedCylinderGroup)); }
        }

        public ICommand SaveCommand { get; private set; }
        #endregion

        #region Private Methods
        private void OnSaveCommand(object parameter)
        {
            // Unlike the single-cylinder card, the view is closed before the action runs.
            ViewManager.CloseView(ViewID);
            // Without a chosen group, a new empty CylinderGroup is passed instead of null.
            ServiceLocator.Current.GetService<ICylinderActions>().CreateMultipleCylinders(Quantity, CylinderType, Name, InitialPoint, Interval, SelectedCylinderGroup ?? new CylinderGroup());
        }
        #endregion
    }
}
