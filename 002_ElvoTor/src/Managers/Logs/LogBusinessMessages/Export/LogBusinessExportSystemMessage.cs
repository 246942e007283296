/*
 * Builds the audit message for exporting a system. The system is named by a custom entity ID, and
 * the type System and action Export are fixed.
 */
using ElvoTor.Managers.Logs.LogBusinessDataModel;
using ElvoTor.Managers.Logs.LogBusinessMessages.Base;
using ElvoTor.Managers.Logs.Types;

namespace ElvoTor.Managers.Logs.LogBusinessMessages.Export
{
    /// <summary>
    /// Audit-log entry for exporting a system.
    /// </summary>
    public class LogBusinessExportSystemMessage : LogBusinessBaseMessage
    {
        public LogBusinessExportSystemMessage(LogBusinessUserInformation userInfo, LogBusinessCustomEntityIDInformation customEntityID, string methodName)
        {
            // SystemNumber stays unassigned here, and the system is identified only through
            // customEntityID.
            UserInformation = userInfo;
            EntityCustomID = customEntityID;
            MethodName = methodName;
            EntityType = LogBusinessEntityType.System;
            Action = LogBusinessAction.Export;
        }
    }
}
