/*
 * Asks which of four sides a report covers: sides A and B, each electronic and mechanical.
 * Confirming adds a ReportOptionsParameter that carries the four flags in the order A, A
 * mechanical, B, B mechanical, then closes the view. This view model adds that parameter only on
 * confirm. The confirm command stays disabled while all four flags are cleared, so a confirmed
 * choice always names at least one side.
 */
using ElvoTor.Managers.Views.Commands.CommandsParameters;
using ElvoTor.Parameters.Reports;
using ElvoTor.Utils.Commands;
using ElvoTor.ViewModels.Bases;
using System.Windows.Input;

namespace ElvoTor.ViewModels.Views.Reports
{
    /// <summary>
    /// Asks which sides, electronic and mechanical, a report holds and leaves them in a
    /// ReportOptionsParameter; a cancel leaves none.
    /// </summary>
    public class ViewModelSelectReportOptions : ViewModelBase
    {
        #region Fields
        /// <summary>
        /// All four flags start checked, so confirming at once asks for every side.
        /// </summary>
        private bool _aSideChecked = true;
        private bool _aSideMechanicalChecked = true;
        private bool _bSideChecked = true;
        private bool _bSideMechanicalChecked = true;
        #endregion

        #region Splash Methods
        public override void DeferredConstructor()
        {
            if (ParameterManager.ExistsParameter<SetupReportOptionsParameter>())
            {
                ParameterManager.GetParameter<SetupReportOptionsParameter>();
            }

            // For example, with only BSideMechanicalChecked left set, confirm is still enabled;
            // clearing that one too disables the command.
            ConfirmationCommand = new RelayCommand(OnConfirmationCommand, parameter => ASideChecked || ASideMechanicalChecked || BSideChecked || BSideMechanicalChecked);
            CloseViewCommandParams = new CloseViewCommandParams(ViewID);
            CloseVisible = true;
        }
        #endregion

        #region UI Binding Methods
        public bool ASideChecked
        {
            get { return _aSideChecked; }
            set { _aSideChecked = value; Changed(nameof(ASideChecked)); }
        }

        public bool ASideMechanicalChecked
        {
            get { return _aSideMechanicalChecked; }
            set { _aSideMechanicalChecked = value; Changed(nameof(ASideMechanicalChecked)); }
        }

        public bool BSideChecked
        {
            get { return _bSideChecked; }
            set { _bSideChecked = value; Changed(nameof(BSideChecked)); }
        }

        public bool BSideMechanicalChecked
        {
            get { return _bSideMechanicalChecked; }
            set { _bSideMechanicalChecked = value; Changed(nameof(BSideMechanicalChecked)); }
        }

        public ICommand ConfirmationCommand { get; private set; }
        #endregion

        #region Private Methods
        private void OnConfirmationCommand(object parameter)
        {
            // The parameter is added before the view is closed.
            ParameterManager.AddParameter(new ReportOptionsParameter(ASideChecked, ASideMechanicalChecked, BSideChecked, BSideMechanicalChecked));
            ViewManager.CloseView(ViewID);
        }
        #endregion
    }
}
