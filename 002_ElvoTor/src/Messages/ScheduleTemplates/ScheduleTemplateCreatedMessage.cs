using ElvoTor.DataModel;
using ElvoTor.Managers.Messages.DataModel;

namespace ElvoTor.Messages.ScheduleTemplates
{
    /// <summary>
    /// Sent when a schedule template has been created.
    /// </summary>
    public class ScheduleTemplateCreatedMessage : MessageBase
    {
        public ScheduleTemplateCreatedMessage(ScheduleTemplate scheduleTemplate)
        {
            ScheduleTemplate = scheduleTemplate;
        }

        public ScheduleTemplate ScheduleTemplate { get; private set; }
    }
}
