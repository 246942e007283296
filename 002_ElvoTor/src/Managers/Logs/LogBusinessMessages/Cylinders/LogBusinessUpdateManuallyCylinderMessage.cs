/*
 * Describes a cylinder update log entry with the system number, acting user, calling method and
 * entity type. Each overload sets one kind of cylinder ID.
 */
using System;
using ElvoTor.Managers.Logs.LogBusinessDataModel;
using ElvoTor.Managers.Logs.LogBusinessMessages.Base;
using ElvoTor.Managers.Logs.Types;

namespace ElvoTor.Managers.Logs.LogBusinessMessages.Cylinders
{
    public class LogBusinessUpdateManuallyCylinderMessage : LogBusinessBaseMessage
    {
        /// <summary>
        /// This overload is for mechanical cylinders: it fills EntityMechanicalID, and the action
        /// is fixed to Update.
        /// </summary>
        public LogBusinessUpdateManuallyCylinderMessage(LogBusinessUserInformation userInfo, string systemNumber, string methodName, LogBusinessEntityType entityType, LogBusinessMechanicalEntityIDInformation entityMechanicalID)
        {
            SystemNumber = systemNumber;
            UserInformation = userInfo;
            MethodName = methodName;
            EntityType = entityType;
            EntityMechanicalID = entityMechanicalID;
            Action = LogBusinessAction.Update;
        }
        /// <summary>
        /// This overload is for CLIQ cylinders: it fills EntityID instead of EntityMechanicalID and
        /// takes the action from the caller instead of fixing it to Update.
        /// </summary>
        public LogBusinessUpdateManuallyCylinderMessage(LogBusinessUserInformation userInfo, string systemNumber, string methodName, LogBusinessEntityType entityType, LogBusinessCLIQEntityIDInformation entityCLIQID, LogBusinessAction action)
        {
            SystemNumber = systemNumber;
            UserInformation = userInfo;
            MethodName = methodName;
            EntityType = entityType;
            EntityID = entityCLIQID;
            Action = action;
        }
    }
}
