/*
 * Two side flags, with A checked by default, feed a confirmation command that is enabled only
 * while at least one flag is set; on confirm it stores both flags in a parameter and closes the
 * view.
 */
using ElvoTor.Managers.Views.Commands.CommandsParameters;
using ElvoTor.Parameters.Cylinders;
using ElvoTor.Utils.Commands;
using ElvoTor.ViewModels.Bases;
using System.Windows.Input;

namespace ElvoTor.ViewModels.Views.Cylinders
{
    /// <summary>
    /// Asks for the side or sides of a cylinder that a job or an audit trail reads and leaves them
    /// in a CylinderSideSelectedParameter; a cancel leaves none.
    /// </summary>
    public class ViewModelSelectCylinderSide : ViewModelBase
    {
        #region Fields
        /// <summary>
        /// A starts checked, so confirmation is enabled as soon as the view opens.
        /// </summary>
        private bool _aSide = true;
        private bool _bSide;
        #endregion

        #region Splash Methods
        public override void DeferredConstructor()
        {
            // Both flags may be set together; clearing both disables confirmation.
            ConfirmationCommand = new RelayCommand(OnConfirmationCommand, parameter => ASide || BSide);
            CloseViewCommandParams = new CloseViewCommandParams(ViewID);
            CloseVisible = true;
        }
        #endregion

        #region UI Binding Methods
        public bool ASide
        {
            get { return _aSide; }
            set { _aSide = value; Changed(nameof(ASide)); }
        }

        public bool BSide
        {
            get { return _bSide; }
            set { _bSide = value; Changed(nameof(BSide)); }
        }

        public ICommand ConfirmationCommand { get; private set; }
        #endregion

        #region Private Methods
        private void OnConfirmationCommand(object parameter)
        {
            // Both flags pass as they stand, so checking A and B gives (true, true).
            ParameterManager.AddParameter(new CylinderSideSelectedParameter(ASide, BSide));
            ViewManager.CloseView(ViewID);
        }
        #endregion
    }
}
