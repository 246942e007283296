using ElvoTor.Managers.Logs.LogBusinessDataModel;
using ElvoTor.Managers.Logs.LogBusinessMessages.Base;
using ElvoTor.Managers.Logs.Types;

namespace ElvoTor.Managers.Logs.LogBusinessMessages.Keys
{
    /// <summary>
    /// Audit-log entry for updating an electronic key; the action comes from the caller.
    /// </summary>
    public class LogBusinessUpdateElectronicKeyMessage : LogBusinessBaseMessage
    {
        public LogBusinessUpdateElectronicKeyMessage(LogBusinessUserInformation userInfo, LogBusinessCLIQEntityIDInformation entityCLIQID, string methodName, LogBusinessAction action)
        {
            UserInformation = userInfo;
            EntityID = entityCLIQID;
            MethodName = methodName;
            EntityType = LogBusinessEntityType.ElectronicKey;
            Action = action;
        }
    }
}
