/*
 * Fills an audit message for a cylinder sent back to the system. The two constructors differ only
 * in which kind of ID they store.
 */
using ElvoTor.Managers.Logs.LogBusinessDataModel;
using ElvoTor.Managers.Logs.LogBusinessMessages.Base;
using ElvoTor.Managers.Logs.Types;

namespace ElvoTor.Managers.Logs.LogBusinessMessages.Cylinders
{
    /// <summary>
    /// Audit-log entry for returning a cylinder to the system, identified mechanically or electronically.
    /// </summary>
    public class LogBusinessReturnCylinderMessage : LogBusinessBaseMessage
    {
        /// <summary>
        /// Mechanical overload: the ID goes to EntityMechanicalID and EntityID is left unset. The
        /// caller picks the entity type, so this class does not force Cylinder.
        /// </summary>
        public LogBusinessReturnCylinderMessage(LogBusinessUserInformation userInfo, string systemNumber, string methodName, LogBusinessEntityType entityType, LogBusinessMechanicalEntityIDInformation entityMechanicalID)
        {
            SystemNumber = systemNumber;
            UserInformation = userInfo;
            MethodName = methodName;
            EntityType = entityType;
            EntityMechanicalID = entityMechanicalID;
            Action = LogBusinessAction.ReturnToSystem;
        }

        public LogBusinessReturnCylinderMessage(LogBusinessUserInformation userInfo, string systemNumber, string methodName, LogBusinessEntityType entityType, LogBusinessCLIQEntityIDInformation entityCLIQID)
        {
            SystemNumber = systemNumber;
            UserInformation = userInfo;
            MethodName = methodName;
            EntityType = entityType;
            // CLIQ overload: the ID goes to EntityID and EntityMechanicalID is left unset.
            EntityID = entityCLIQID;
            Action = LogBusinessAction.ReturnToSystem;
        }
    }
}
