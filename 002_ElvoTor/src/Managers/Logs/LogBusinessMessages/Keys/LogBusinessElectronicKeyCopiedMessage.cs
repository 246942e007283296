/*
 * Builds the audit message for an electronic key whose accesses were copied, identified by its
 * CLIQ ID.
 */
using ElvoTor.Managers.Logs.LogBusinessDataModel;
using ElvoTor.Managers.Logs.LogBusinessMessages.Base;
using ElvoTor.Managers.Logs.Types;

namespace ElvoTor.Managers.Logs.LogBusinessMessages.Keys
{
    /// <summary>
    /// Audit-log entry for copying an electronic key's accesses to another key.
    /// </summary>
    public class LogBusinessElectronicKeyCopiedMessage : LogBusinessBaseMessage
    {
        public LogBusinessElectronicKeyCopiedMessage(LogBusinessUserInformation userInfo, LogBusinessCLIQEntityIDInformation entityCLIQID, string methodName)
        {
            // Type ElectronicKey and action Copy are fixed; SystemNumber and the mechanical ID
            // field are not assigned here.
            UserInformation = userInfo;
            EntityID = entityCLIQID;
            MethodName = methodName;
            EntityType = LogBusinessEntityType.ElectronicKey;
            Action = LogBusinessAction.Copy;
        }
    }
}
