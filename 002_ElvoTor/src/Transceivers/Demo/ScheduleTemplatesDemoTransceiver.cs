/*
 * Keeps the schedule templates of every system in memory for demo mode by passing each call to one
 * DemoRows store. Create and update both go through Save, and create also returns what Save gives
 * back. Templates can be deleted one at a time or for a whole system.
 */
using ElvoTor.DataModel;
using ElvoTor.Transceivers.DatabaseTransceivers;
using ElvoTor.Transceivers.Interfaces;
using System.Collections.ObjectModel;

namespace ElvoTor.Transceivers.Demo
{
    // @cond HIDDEN_SYMBOLS

    /// <summary>
    /// Transceiver responsible for the ScheduleTemplate class in demo mode: keeps the schedule
    /// templates in memory.
    /// </summary>
    public class ScheduleTemplatesDemoTransceiver : ScheduleTemplatesTransceiver, IScheduleTemplatesTransceiver
    {
        private readonly DemoRows<ScheduleTemplate, int> mRows = new DemoRows<ScheduleTemplate, int>();

        public ScheduleTemplatesDemoTransceiver() : base()
        {

        }

        public ObservableCollection<ScheduleTemplate> GetScheduleTemplatesBySystem(int idSystem)
        {
            return mRows.GetBySystem(idSystem);
        }

        public ScheduleTemplate CreateScheduleTemplate(ScheduleTemplate scheduleTemplate)
        {
            return mRows.Save(scheduleTemplate);
        }

        public void UpdateScheduleTemplate(ScheduleTemplate scheduleTemplate)
        {
            mRows.Save(scheduleTemplate);
        }

        public void DeleteScheduleTemplatesBySystem(int idSystem)
        {
            mRows.DeleteBySystem(idSystem);
        }

        public void DeleteScheduleTemplate(ScheduleTemplate scheduleTemplate)
        {
            // Only IDSystem and ID of the passed template are used to find the row.
            mRows.Delete(scheduleTemplate.IDSystem, scheduleTemplate.ID);
        }
    }

    // @endcond
}
