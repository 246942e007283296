/*
 * Edits a schedule template: its name, its notes and its schedule. DeferredConstructor takes the
 * template from a ShowCardParameter, or starts a new one when there is none, and copies the name
 * and notes into fields. It then builds the schedule editor fragment just after adding a
 * SetupKeyScheduleParameter with the template's mode and schedule data. Save writes the name, the
 * notes and the fragment's mode and data onto the template, creates or updates it through the
 * schedule template actions, and closes the view. Dispose releases the fragment before the base
 * class.
 */
using ElvoTor.Actions.Interfaces;
using ElvoTor.DataModel;
using ElvoTor.Managers.ViewModels.Interfaces;
using ElvoTor.Managers.Views.Commands.CommandsParameters;
using ElvoTor.Parameters.Cards;
using ElvoTor.Parameters.KeySchedules;
using ElvoTor.Types.Schedules;
using ElvoTor.Utils.Commands;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Bases;
using ElvoTor.ViewModels.Fragments.Schedule;
using ElvoTor.ViewModels.Views.Keys;
using System.Windows.Input;

namespace ElvoTor.ViewModels.Views.ScheduleTemplates
{
    /// <summary>
    /// Card of a schedule template: an existing one (ShowCardParameter) is updated on save, without
    /// the parameter a new one is created.
    /// </summary>
    public class ViewModelScheduleTemplateCard : ViewModelBase
    {
        #region Fields
        private ScheduleTemplate _scheduleTemplate;
        private bool _isNew;
        private string _name = "";
        private string _notes = "";
        #endregion

        #region Splash Methods
        public override void DeferredConstructor()
        {
            if (ParameterManager.ExistsParameter<ShowCardParameter>())
            {
                // An element that is not a ScheduleTemplate gives null here, so it falls through
                // to a new template.
                _scheduleTemplate = ParameterManager.GetParameter<ShowCardParameter>().Element as ScheduleTemplate;
            }

            if (_scheduleTemplate == null)
            {
                // A new template is flagged here, and _isNew later picks CreateScheduleTemplate
                // over UpdateScheduleTemplate.
                _scheduleTemplate = new ScheduleTemplate();
                _isNew = true;
            }

            _name = _scheduleTemplate.Name;
            _notes = _scheduleTemplate.Notes;

            // The parameter goes in just before the fragment is created. The schedule data it
            // carries comes from ViewModelElectronicKeyScheduleCard.CopySchedule, not from the
            // template's ScheduleData directly.
            ParameterManager.AddParameter(new SetupKeyScheduleParameter(KeyScheduleDesignMode.ScheduleTemplate, true, _scheduleTemplate.ScheduleMode, ViewModelElectronicKeyScheduleCard.CopySchedule(_scheduleTemplate.ScheduleMode, _scheduleTemplate.ScheduleData)));
            Schedule = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelFragmentSchedule>(ViewID);

            SaveCommand = new RelayCommand(OnSaveCommand, parameter => !string.IsNullOrWhiteSpace(Name));
            CloseViewCommandParams = new CloseViewCommandParams(ViewID);
            CloseVisible = true;
        }

        public override void Dispose()
        {
            // The fragment was created by this view model, so it is disposed here before the base
            // dispose runs.
            Schedule.Dispose();
            base.Dispose();
        }
        #endregion

        #region UI Binding Methods
        public string Name
        {
            get { return _name; }
            set { _name = value; Changed(nameof(Name)); }
        }

        public string Notes
        {
            get { return _notes; }
            set { _notes = value; Changed(nameof(Notes)); }
        }

        /// <summary>
        /// The schedule editor.
        /// </summary>
        public ViewModelFragmentSchedule Schedule { get; private set; }

        public ICommand SaveCommand { get; private set; }
        #endregion

        #region Private Methods
        private void OnSaveCommand(object parameter)
        {
            IScheduleTemplatesActions actions = ServiceLocator.Current.GetService<IScheduleTemplatesActions>();

            // The values go onto the template object itself before the actions are called. For an
            // existing template, that object is the ShowCardParameter's element.
            _scheduleTemplate.Name = Name;
            _scheduleTemplate.Notes = Notes;
            // The mode and data are taken from the fragment, so the schedule edits reach the
            // template only here.
            _scheduleTemplate.ScheduleMode = Schedule.ScheduleMode;
            _scheduleTemplate.ScheduleData = Schedule.ScheduleData;

            if (_isNew)
            {
                actions.CreateScheduleTemplate(_scheduleTemplate);
            }
            else
            {
                actions.UpdateScheduleTemplate(_scheduleTemplate);
            }

            ViewManager.CloseView(ViewID);
        }
        #endregion
    }
}
