/*
 * Builds the audit message for an imported encrypted firmware, storing the system number, user,
 * calling method, entity type and a custom entity ID.
 */
using ElvoTor.Managers.Logs.LogBusinessDataModel;
using ElvoTor.Managers.Logs.LogBusinessMessages.Base;
using ElvoTor.Managers.Logs.Types;

namespace ElvoTor.Managers.Logs.LogBusinessMessages.SGUFI
{
    /// <summary>
    /// Audit-log entry for an encrypted firmware imported from a file.
    /// </summary>
    public class LogBusinessSGUFIImportEncryptedFirmwareMessage : LogBusinessBaseMessage
    {
        public LogBusinessSGUFIImportEncryptedFirmwareMessage(LogBusinessUserInformation userInfo, string systemNumber, string methodName, LogBusinessEntityType entityType, LogBusinessCustomEntityIDInformation customEntityID, LogBusinessAction action)
        {
            SystemNumber = systemNumber;
            UserInformation = userInfo;
            MethodName = methodName;
            EntityType = entityType;
            EntityCustomID = customEntityID;
            // Unlike most messages here, the action comes from the caller, so one class serves
            // every action recorded for a firmware import.
            Action = action;
        }
    }
}
