/*
 * Builds the audit message for an electronic key recorded as lost, identified by its CLIQ ID.
 */
using ElvoTor.Managers.Logs.LogBusinessDataModel;
using ElvoTor.Managers.Logs.LogBusinessMessages.Base;
using ElvoTor.Managers.Logs.Types;

namespace ElvoTor.Managers.Logs.LogBusinessMessages.Keys
{
    /// <summary>
    /// Audit-log entry for marking an electronic key as lost.
    /// </summary>
    public class LogBusinessSetElectronicKeyAsLostMessage : LogBusinessBaseMessage
    {
        public LogBusinessSetElectronicKeyAsLostMessage(LogBusinessUserInformation userInfo, LogBusinessCLIQEntityIDInformation entityCLIQID, string methodName)
        {
            // Type ElectronicKey and action SetAsLost are fixed; SystemNumber and the mechanical
            // ID field are not assigned here.
            UserInformation = userInfo;
            EntityID = entityCLIQID;
            MethodName = methodName;
            EntityType = LogBusinessEntityType.ElectronicKey;
            Action = LogBusinessAction.SetAsLost;
        }
    }
}
