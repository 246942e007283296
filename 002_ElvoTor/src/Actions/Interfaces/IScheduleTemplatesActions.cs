using ElvoTor.DataModel;

namespace ElvoTor.Actions.Interfaces
{
    /// <summary>
    /// Definition of the Schedule templates actions.
    /// </summary>
    public interface IScheduleTemplatesActions
    {
        void CreateScheduleTemplate(ScheduleTemplate scheduleTemplate);

        void UpdateScheduleTemplate(ScheduleTemplate scheduleTemplate);

        void ShowScheduleTemplateCard(ScheduleTemplate scheduleTemplate);

        void ShowNewScheduleTemplateCard();

        void DeleteScheduleTemplate(ScheduleTemplate scheduleTemplate);

        /// <summary>
        /// Shows the schedule templates of the current system.
        /// </summary>
        void ShowScheduleTemplateSelectionList();
    }
}
