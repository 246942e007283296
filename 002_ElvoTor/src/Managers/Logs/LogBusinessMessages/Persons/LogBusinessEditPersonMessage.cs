using ElvoTor.Managers.Logs.LogBusinessDataModel;
using ElvoTor.Managers.Logs.LogBusinessMessages.Base;
using ElvoTor.Managers.Logs.Types;

namespace ElvoTor.Managers.Logs.LogBusinessMessages.Persons
{
    /// <summary>
    /// Audit-log entry for a change to a person; entity type and action come from the caller.
    /// </summary>
    public class LogBusinessEditPersonMessage : LogBusinessBaseMessage
    {
        public LogBusinessEditPersonMessage(LogBusinessUserInformation userInfo, LogBusinessCustomEntityIDInformation customEntityID, string methodName, LogBusinessEntityType entityType, LogBusinessAction action)
        {
            UserInformation = userInfo;
            EntityCustomID = customEntityID;
            MethodName = methodName;
            EntityType = entityType;
            Action = action;
        }
    }
}
