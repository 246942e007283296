/*
 * Describes a cylinder-group update log entry with the system number, acting user, calling method
 * and a custom entity ID. The caller chooses the entity type, and only the action is fixed, to
 * Update.
 */
using ElvoTor.Managers.Logs.LogBusinessDataModel;
using ElvoTor.Managers.Logs.LogBusinessMessages.Base;
using ElvoTor.Managers.Logs.Types;
using System;

namespace ElvoTor.Managers.Logs.LogBusinessMessages.CylinderGroups
{
    public class LogBusinessUpdateCylinderGroupMessage : LogBusinessBaseMessage
    {
        public LogBusinessUpdateCylinderGroupMessage(LogBusinessUserInformation userInfo, string systemNumber, string methodName, LogBusinessEntityType entityType, LogBusinessCustomEntityIDInformation customEntityID)
        {
            SystemNumber = systemNumber;
            UserInformation = userInfo;
            MethodName = methodName;
            EntityType = entityType;
            EntityCustomID = customEntityID;
            Action = LogBusinessAction.Update;
        }
    }
}
