/*
 * Describes a log entry for restoring a full backup. It records the acting user and the calling
 * method, and marks the entity as the whole installation. It sets no entity ID and no system
 * number.
 */
using ElvoTor.Managers.Logs.LogBusinessDataModel;
using ElvoTor.Managers.Logs.LogBusinessMessages.Base;
using ElvoTor.Managers.Logs.Types;
using System;

namespace ElvoTor.Managers.Logs.LogBusinessMessages.Backups
{
    public class LogBusinessRestoreFullBackupMessage : LogBusinessBaseMessage
    {
        public LogBusinessRestoreFullBackupMessage(LogBusinessUserInformation userInfo, string methodName)
        {
            UserInformation = userInfo;
            MethodName = methodName;
            EntityType = LogBusinessEntityType.Installation;
            Action = LogBusinessAction.RestoreFullBackup;

        }
    }
}
