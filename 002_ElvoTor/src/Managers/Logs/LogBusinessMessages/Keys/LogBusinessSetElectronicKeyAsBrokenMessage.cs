/*
 * Builds the audit message for an electronic key recorded as broken, identified by its CLIQ ID.
 */
using ElvoTor.Managers.Logs.LogBusinessDataModel;
using ElvoTor.Managers.Logs.LogBusinessMessages.Base;
using ElvoTor.Managers.Logs.Types;

namespace ElvoTor.Managers.Logs.LogBusinessMessages.Keys
{
    /// <summary>
    /// Audit-log entry for marking an electronic key as broken.
    /// </summary>
    public class LogBusinessSetElectronicKeyAsBrokenMessage : LogBusinessBaseMessage
    {
        public LogBusinessSetElectronicKeyAsBrokenMessage(LogBusinessUserInformation userInfo, LogBusinessCLIQEntityIDInformation entityCLIQID, string methodName)
        {
            // Type ElectronicKey and action SetAsBroken are fixed; SystemNumber and the mechanical
            // ID field are not assigned here.
            UserInformation = userInfo;
            EntityID = entityCLIQID;
            MethodName = methodName;
            EntityType = LogBusinessEntityType.ElectronicKey;
            Action = LogBusinessAction.SetAsBroken;
        }
    }
}
