using ElvoTor.DataModel;
using System.Collections.ObjectModel;

namespace ElvoTor.Services.Interfaces
{
    /// <summary>
    /// Data service for the schedule templates of a system.
    /// </summary>
    public interface IScheduleTemplatesService
    {
        bool DataLoaded { get; set; }
        ObservableCollection<ScheduleTemplate> GetScheduleTemplatesBySystem(int idSystem);
        void UpdateScheduleTemplate(ScheduleTemplate scheduleTemplate);
        void CreateScheduleTemplate(ScheduleTemplate scheduleTemplate);
        void DeleteScheduleTemplate(ScheduleTemplate scheduleTemplate);
    }
}
