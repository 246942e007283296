using ElvoTor.Managers.Logs.LogBusinessDataModel;
using ElvoTor.Managers.Logs.LogBusinessMessages.Base;
using ElvoTor.Managers.Logs.Types;

namespace ElvoTor.Managers.Logs.LogBusinessMessages.ScheduleTemplates
{
    /// <summary>
    /// Audit-log entry for a change to a schedule template; the action comes from the caller.
    /// </summary>
    public class LogBusinessScheduleTemplateMessage : LogBusinessBaseMessage
    {
        public LogBusinessScheduleTemplateMessage(LogBusinessUserInformation userInfo, LogBusinessCustomEntityIDInformation customEntityID, string methodName, LogBusinessAction action)
        {
            UserInformation = userInfo;
            EntityCustomID = customEntityID;
            MethodName = methodName;
            EntityType = LogBusinessEntityType.ScheduleTemplate;
            Action = action;
        }
    }
}
