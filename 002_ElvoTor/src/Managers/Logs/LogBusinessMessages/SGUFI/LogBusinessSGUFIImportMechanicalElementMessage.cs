/*
 * Builds the audit message for an imported mechanical element, storing the system number, user,
 * calling method, entity type and mechanical ID.
 */
using ElvoTor.Managers.Logs.LogBusinessDataModel;
using ElvoTor.Managers.Logs.LogBusinessMessages.Base;
using ElvoTor.Managers.Logs.Types;

namespace ElvoTor.Managers.Logs.LogBusinessMessages.SGUFI
{
    /// <summary>
    /// Audit-log entry for a mechanical element imported from a file.
    /// </summary>
    public class LogBusinessSGUFIImportMechanicalElementMessage : LogBusinessBaseMessage
    {
        public LogBusinessSGUFIImportMechanicalElementMessage(LogBusinessUserInformation userInfo, string systemNumber, string methodName, LogBusinessEntityType entityType, LogBusinessMechanicalEntityIDInformation entityMechanicalID, LogBusinessAction action)
        {
            SystemNumber = systemNumber;
            UserInformation = userInfo;
            MethodName = methodName;
            EntityType = entityType;
            EntityMechanicalID = entityMechanicalID;
            // The action comes from the caller rather than being fixed, so one class serves every
            // action recorded for an imported mechanical element.
            Action = action;
        }
    }
}
