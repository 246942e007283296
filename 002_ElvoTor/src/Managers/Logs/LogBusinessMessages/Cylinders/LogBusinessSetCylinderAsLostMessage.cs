/*
 * Describes a log entry for a cylinder marked lost, with the action fixed to SetAsLost. The two
 * constructors differ only in how the cylinder is identified.
 */
using System;
using ElvoTor.Managers.Logs.LogBusinessDataModel;
using ElvoTor.Managers.Logs.LogBusinessMessages.Base;
using ElvoTor.Managers.Logs.Types;

namespace ElvoTor.Managers.Logs.LogBusinessMessages.Cylinders
{
    public class LogBusinessSetCylinderAsLostMessage : LogBusinessBaseMessage
    {
        /// <summary>
        /// This overload is for mechanical cylinders: it fills EntityMechanicalID and does not
        /// assign EntityID.
        /// </summary>
        public LogBusinessSetCylinderAsLostMessage(LogBusinessUserInformation userInfo, string systemNumber, string methodName, LogBusinessEntityType entityType, LogBusinessMechanicalEntityIDInformation entityMechanicalID)
        {
            SystemNumber = systemNumber;
            UserInformation = userInfo;
            MethodName = methodName;
            EntityType = entityType;
            EntityMechanicalID = entityMechanicalID;
            Action = LogBusinessAction.SetAsLost;
        }
        /// <summary>
        /// This overload is for CLIQ cylinders: it fills EntityID and does not assign
        /// EntityMechanicalID, so each constructor sets exactly one of the two IDs.
        /// </summary>
        public LogBusinessSetCylinderAsLostMessage(LogBusinessUserInformation userInfo, string systemNumber, string methodName, LogBusinessEntityType entityType, LogBusinessCLIQEntityIDInformation entityCLIQID)
        {
            SystemNumber = systemNumber;
            UserInformation = userInfo;
            MethodName = methodName;
            EntityType = entityType;
            EntityID = entityCLIQID;
            Action = LogBusinessAction.SetAsLost;
        }

    }
}
