using ElvoTor.DataModel;
using ElvoTor.Managers.Messages.DataModel;

namespace ElvoTor.Messages.ScheduleTemplates
{
    /// <summary>
    /// Sent when a schedule template has been deleted.
    /// </summary>
    public class ScheduleTemplateDeletedMessage : MessageBase
    {
        public ScheduleTemplateDeletedMessage(ScheduleTemplate scheduleTemplate)
        {
            ScheduleTemplate = scheduleTemplate;
        }

        public ScheduleTemplate ScheduleTemplate { get; private set; }
    }
}
