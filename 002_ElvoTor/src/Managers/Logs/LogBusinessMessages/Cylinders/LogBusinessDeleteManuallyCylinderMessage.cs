/*
 * Describes a log entry for a manually deleted cylinder, identified by a mechanical entity ID. The
 * caller supplies the system number, user, method and entity type, and the action is fixed to
 * Delete.
 */
using System;
using ElvoTor.Managers.Logs.LogBusinessDataModel;
using ElvoTor.Managers.Logs.LogBusinessMessages.Base;
using ElvoTor.Managers.Logs.Types;

namespace ElvoTor.Managers.Logs.LogBusinessMessages.Cylinders
{
    public class LogBusinessDeleteManuallyCylinderMessage : LogBusinessBaseMessage
    {
        public LogBusinessDeleteManuallyCylinderMessage(LogBusinessUserInformation userInfo, string systemNumber, string methodName, LogBusinessEntityType entityType, LogBusinessMechanicalEntityIDInformation entityMechanicalID)
        {
            SystemNumber = systemNumber;
            UserInformation = userInfo;
            MethodName = methodName;
            EntityType = entityType;
            EntityMechanicalID = entityMechanicalID;
            Action = LogBusinessAction.Delete;
        }

    }
}
