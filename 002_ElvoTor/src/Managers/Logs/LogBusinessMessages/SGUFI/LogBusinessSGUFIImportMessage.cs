using ElvoTor.Managers.Logs.LogBusinessDataModel;
using ElvoTor.Managers.Logs.LogBusinessMessages.Base;
using ElvoTor.Managers.Logs.Types;

namespace ElvoTor.Managers.Logs.LogBusinessMessages.SGUFI
{
    /// <summary>
    /// Audit-log entry for an electronic element imported from a file; the action says whether it was new or extended an existing one.
    /// </summary>
    public class LogBusinessSGUFIImportMessage : LogBusinessBaseMessage
    {
        public LogBusinessSGUFIImportMessage(LogBusinessUserInformation userInfo, string systemNumber, string methodName, LogBusinessEntityType entityType, LogBusinessCLIQEntityIDInformation entityCLIQID, LogBusinessAction action)
        {
            SystemNumber = systemNumber;
            UserInformation = userInfo;
            MethodName = methodName;
            EntityType = entityType;
            EntityID = entityCLIQID;
            Action = action;
        }
    }
}
