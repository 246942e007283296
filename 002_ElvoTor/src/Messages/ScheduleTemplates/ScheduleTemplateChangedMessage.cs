using ElvoTor.DataModel;
using ElvoTor.Managers.Messages.DataModel;

namespace ElvoTor.Messages.ScheduleTemplates
{
    /// <summary>
    /// Sent when a schedule template has been changed.
    /// </summary>
    public class ScheduleTemplateChangedMessage : MessageBase
    {
        public ScheduleTemplateChangedMessage(ScheduleTemplate scheduleTemplate)
        {
            ScheduleTemplate = scheduleTemplate;
        }

        public ScheduleTemplate ScheduleTemplate { get; private set; }
    }
}
