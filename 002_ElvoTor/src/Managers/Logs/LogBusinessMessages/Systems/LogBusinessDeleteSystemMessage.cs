using ElvoTor.Managers.Logs.LogBusinessDataModel;
using ElvoTor.Managers.Logs.LogBusinessMessages.Base;
using ElvoTor.Managers.Logs.Types;

namespace ElvoTor.Managers.Logs.LogBusinessMessages.Systems
{
    /// <summary>
    /// Audit-log entry for deleting a system; entity type and action come from the caller.
    /// </summary>
    public class LogBusinessDeleteSystemMessage : LogBusinessBaseMessage
    {
        public LogBusinessDeleteSystemMessage(LogBusinessUserInformation userInfo, string systemNumber, string methodName, LogBusinessEntityType entityType, LogBusinessAction action)
        {
            SystemNumber = systemNumber;
            UserInformation = userInfo;
            MethodName = methodName;
            EntityType = entityType;
            Action = action;
        }
    }
}
