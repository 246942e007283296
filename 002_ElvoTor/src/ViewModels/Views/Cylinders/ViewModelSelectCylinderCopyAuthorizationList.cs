/*
 * Builds the list of cylinders that share a system with the cylinder in the setup parameter,
 * leaving that cylinder itself out, and hands the user's pick back through the parameter manager.
 * DeferredConstructor reads the setup parameter, queries the cylinders service and wires the
 * select command, which stays disabled until a row is selected. Selecting stores the result
 * parameter and only then closes the view, so whoever opened the list can read the choice once the
 * view is gone.
 */
using ElvoTor.DataModel;
using ElvoTor.Managers.Views.Commands.CommandsParameters;
using ElvoTor.Parameters.Cylinders;
using ElvoTor.Services.Interfaces;
using ElvoTor.Utils.Commands;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Bases;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;

namespace ElvoTor.ViewModels.Views.Cylinders
{
    /// <summary>
    /// Lists the other cylinders of the system of the cylinder given in
    /// CylinderCopyAuthorizationSetupParameter, to pick the one whose authorizations are copied;
    /// it leaves the cylinder picked in a CylinderCopyAuthorizationSelectedParameter; a cancel
    /// leaves none.
    /// </summary>
    public class ViewModelSelectCylinderCopyAuthorizationList : ViewModelBase
    {
        #region Fields
        /// <summary>
        /// Starts as an empty collection so the bound list is never null when no setup parameter
        /// exists.
        /// </summary>
        private ObservableCollection<Cylinder> _cylinders = new ObservableCollection<Cylinder>();
        private Cylinder _selectedCylinder;
        #endregion

        #region Splash Methods
        public override void DeferredConstructor()
        {
            if (ParameterManager.ExistsParameter<CylinderCopyAuthorizationSetupParameter>())
            {
                // The source cylinder supplies both the system to search and the ID to exclude.
                Cylinder cylinder = ParameterManager.GetParameter<CylinderCopyAuthorizationSetupParameter>().Cylinder;

                // All cylinders of the same system are loaded and the source cylinder is dropped
                // by ID. For example, if a system holds cylinders 1, 2 and 3 and the source is 2,
                // the list shows 1 and 3. Without a setup parameter the list stays empty, so
                // nothing can be selected.
                _cylinders = new ObservableCollection<Cylinder>(ServiceLocator.Current.GetService<ICylindersService>().GetCylindersBySystem(cylinder.IDSystem).Where(c => c.ID != cylinder.ID));
            }

            // CanExecute checks SelectedCylinder, so Select is enabled only while a row is
            // selected.
            SelectCommand = new RelayCommand(OnSelectCommand, parameter => SelectedCylinder != null);
            CloseViewCommandParams = new CloseViewCommandParams(ViewID);
            CloseVisible = true;
        }
        #endregion

        #region UI Binding Methods
        public ObservableCollection<Cylinder> Cylinders => _cylinders;

        public Cylinder SelectedCylinder
        {
            get { return _selectedCylinder; }
            // Raises Changed so the binding sees the new selection.
            set { _selectedCylinder = value; Changed(nameof(SelectedCylinder)); }
        }

        public ICommand SelectCommand { get; private set; }
        #endregion

        #region Private Methods
        private void OnSelectCommand(object parameter)
        {
            // The result is added before the view closes, so it already exists when the caller
            // resumes.
            ParameterManager.AddParameter(new CylinderCopyAuthorizationSelectedParameter(SelectedCylinder));
            ViewManager.CloseView(ViewID);
        }
        #endregion
    }
}
