/*
 * Describes a system-backup log entry with the acting user, the calling method and the custom ID
 * of the backed-up system. The entity type is fixed to System and the action to DoSystemBackup,
 * and no system number is assigned.
 */
using ElvoTor.Managers.Logs.LogBusinessDataModel;
using ElvoTor.Managers.Logs.LogBusinessMessages.Base;
using ElvoTor.Managers.Logs.Types;
using System;

namespace ElvoTor.Managers.Logs.LogBusinessMessages.Backups
{
    public class LogBusinessDoSystemBackupMessage : LogBusinessBaseMessage
    {
        public LogBusinessDoSystemBackupMessage(LogBusinessUserInformation userInfo, LogBusinessCustomEntityIDInformation customEntityID, string methodName)
        {
            UserInformation = userInfo;
            MethodName = methodName;
            EntityCustomID = customEntityID;
            EntityType = LogBusinessEntityType.System;
            Action = LogBusinessAction.DoSystemBackup;
        }
    }
}
