/*
 * Builds the audit message for an electronic key handed back to the system, identified by its CLIQ
 * ID.
 */
using ElvoTor.Managers.Logs.LogBusinessDataModel;
using ElvoTor.Managers.Logs.LogBusinessMessages.Base;
using ElvoTor.Managers.Logs.Types;

namespace ElvoTor.Managers.Logs.LogBusinessMessages.Keys
{
    /// <summary>
    /// Audit-log entry for returning an electronic key to the system.
    /// </summary>
    public class LogBusinessReturnElectronicKeyToSystemMessage : LogBusinessBaseMessage
    {
        public LogBusinessReturnElectronicKeyToSystemMessage(LogBusinessUserInformation userInfo, LogBusinessCLIQEntityIDInformation entityCLIQID, string methodName)
        {
            // Type ElectronicKey and action ReturnToSystem are fixed; SystemNumber and the
            // mechanical ID field are not assigned here.
            UserInformation = userInfo;
            EntityID = entityCLIQID;
            MethodName = methodName;
            EntityType = LogBusinessEntityType.ElectronicKey;
            Action = LogBusinessAction.ReturnToSystem;
        }
    }
}
