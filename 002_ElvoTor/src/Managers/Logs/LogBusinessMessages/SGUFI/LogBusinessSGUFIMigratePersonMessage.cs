/*
 * Builds the audit message for a migrated person, holding the system number, user, calling method,
 * entity type and custom ID.
 */
using ElvoTor.Managers.Logs.LogBusinessDataModel;
using ElvoTor.Managers.Logs.LogBusinessMessages.Base;
using ElvoTor.Managers.Logs.Types;

namespace ElvoTor.Managers.Logs.LogBusinessMessages.SGUFI
{
    /// <summary>
    /// Audit-log entry for a person migrated from another system.
    /// </summary>
    public class LogBusinessSGUFIMigratePersonMessage : LogBusinessBaseMessage
    {
        public LogBusinessSGUFIMigratePersonMessage(LogBusinessUserInformation userInfo, string systemNumber, string methodName, LogBusinessEntityType entityType, LogBusinessCustomEntityIDInformation customEntityID)
        {
            SystemNumber = systemNumber;
            UserInformation = userInfo;
            MethodName = methodName;
            EntityType = entityType;
            EntityCustomID = customEntityID;
            // Only Migrate is fixed; the entity type still comes from the caller, and no
            // mechanical or CLIQ ID is stored.
            Action = LogBusinessAction.Migrate;
        }
    }
}
