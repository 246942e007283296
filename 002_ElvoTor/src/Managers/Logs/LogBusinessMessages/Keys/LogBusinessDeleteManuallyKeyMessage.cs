/*
 * Builds the audit message for removing a key or key line by hand, storing the system number,
 * user, calling method and mechanical ID.
 */
using ElvoTor.Managers.Logs.LogBusinessDataModel;
using ElvoTor.Managers.Logs.LogBusinessMessages.Base;
using ElvoTor.Managers.Logs.Types;

namespace ElvoTor.Managers.Logs.LogBusinessMessages.Keys
{
    /// <summary>
    /// Audit-log entry for deleting a mechanical key or key line by hand.
    /// </summary>
    public class LogBusinessDeleteManuallyKeyMessage : LogBusinessBaseMessage
    {
        public LogBusinessDeleteManuallyKeyMessage(LogBusinessUserInformation userInfo, string systemNumber, string methodName, LogBusinessEntityType entityType, LogBusinessMechanicalEntityIDInformation entityMechanicalID)
        {
            SystemNumber = systemNumber;
            UserInformation = userInfo;
            MethodName = methodName;
            // The caller chooses the entity type, so one class covers keys and key lines; only the
            // action Delete is fixed.
            EntityType = entityType;
            EntityMechanicalID = entityMechanicalID;
            Action = LogBusinessAction.Delete;
        }
    }
}
