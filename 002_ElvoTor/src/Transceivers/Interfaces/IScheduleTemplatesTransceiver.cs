/*
 * Declares storage of the schedule templates of a system: listed per system, created with a
 * returned template, updated, and deleted one at a time or all at once.
 */
using ElvoTor.DataModel;
using System.Collections.ObjectModel;

namespace ElvoTor.Transceivers.Interfaces
{
    /// <summary>
    /// Schedule templates of a system.
    /// </summary>
    public interface IScheduleTemplatesTransceiver
    {
        ObservableCollection<ScheduleTemplate> GetScheduleTemplatesBySystem(int idSystem);
        ScheduleTemplate CreateScheduleTemplate(ScheduleTemplate scheduleTemplate);
        void UpdateScheduleTemplate(ScheduleTemplate scheduleTemplate);
        void DeleteScheduleTemplate(ScheduleTemplate scheduleTemplate);
        void DeleteScheduleTemplatesBySystem(int idSystem);
    }
}
