/*
 * Its bound properties read and write straight through to a single AuditTrailOptionsParameter, so
 * the object handed over on confirmation holds exactly what the user set. Confirming adds that
 * object to the parameter manager and then closes the view. The key audit trail list reads it back
 * and treats Complete as overriding the other two modes.
 */
using ElvoTor.Managers.Views.Commands.CommandsParameters;
using ElvoTor.Parameters.AuditTrail;
using ElvoTor.Utils.Commands;
using ElvoTor.ViewModels.Bases;
using System;
using System.Windows.Input;

namespace ElvoTor.ViewModels.Views.AuditTrail
{
    /// <summary>
    /// Asks which part of an audit trail is read: all of it, the last events or the events
    /// between two dates; it leaves the choice in an AuditTrailOptionsParameter; a cancel leaves
    /// none.
    /// </summary>
    public class ViewModelSelectAuditTrailOptions : ViewModelBase
    {
        #region Fields
        /// <summary>
        /// Defaults are the whole trail, 100 events when a count is chosen, and the month up to
        /// today when dates are chosen. Today is read once, when the view model is constructed.
        /// </summary>
        private readonly AuditTrailOptionsParameter _options = new AuditTrailOptionsParameter { Complete = true, AuditEventNumber = 100, StartDate = DateTime.Today.AddMonths(-1), EndDate = DateTime.Today };
        #endregion

        #region Splash Methods
        public override void DeferredConstructor()
        {
            // Confirmation is disabled only when the date mode is chosen and the start date is
            // after the end date. The event count is not checked here.
            ConfirmationCommand = new RelayCommand(OnConfirmationCommand, parameter => !SpecificDates || StartDate <= EndDate);
            CloseViewCommandParams = new CloseViewCommandParams(ViewID);
            CloseVisible = true;
        }
        #endregion

        #region UI Binding Methods
        /// <summary>
        /// Complete, SpecificLines and SpecificDates are stored as separate flags. Nothing here
        /// keeps them mutually exclusive.
        /// </summary>
        public bool Complete
        {
            get { return _options.Complete; }
            set { _options.Complete = value; Changed(nameof(Complete)); }
        }

        public bool SpecificLines
        {
            get { return _options.SpecificLines; }
            set { _options.SpecificLines = value; Changed(nameof(SpecificLines)); }
        }

        public int AuditEventNumber
        {
            get { return _options.AuditEventNumber; }
            set { _options.AuditEventNumber = value; Changed(nameof(AuditEventNumber)); }
        }

        public bool SpecificDates
        {
            get { return _options.SpecificDates; }
            set { _options.SpecificDates = value; Changed(nameof(SpecificDates)); }
        }

        public DateTime StartDate
        {
            get { return _options.StartDate; }
            set { _options.StartDate = value; Changed(nameof(StartDate)); }
        }

        public DateTime EndDate
        {
            get { return _options.EndDate; }
            set { _options.EndDate = value; Changed(nameof(EndDate)); }
        }

        public ICommand ConfirmationCommand { get; private set; }
        #endregion

        #region Private Methods
        private void OnConfirmationCommand(object parameter)
        {
            // The same options instance that the properties edited is handed over, not a new one.
            ParameterManager.AddParameter(_options);
            ViewManager.CloseView(ViewID);
        }
        #endregion
    }
}
