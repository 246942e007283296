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
    }
}
