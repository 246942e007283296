/*
 * Schedule template actions: showing a template's card, a new card or a selection list, and
 * creating, updating or deleting a template; AppController registers ScheduleTemplatesActions for
 * it.
 */
using ElvoTor.DataModel;

namespace ElvoTor.Actions.Interfaces
{
    /// <summary>
    /// Definition of the Schedule templates actions.
    /// </summary>
    public interface IScheduleTemplatesActions
    {
        void ShowScheduleTemplateCard(ScheduleTemplate scheduleTemplate);

        void ShowNewScheduleTemplateCard();

        void ShowScheduleTemplateSelectionList();

        void DeleteScheduleTemplate(ScheduleTemplate scheduleTemplate);

        void CreateScheduleTemplate(ScheduleTemplate scheduleTemplate);

        void UpdateScheduleTemplate(ScheduleTemplate scheduleTemplate);
    }
}
