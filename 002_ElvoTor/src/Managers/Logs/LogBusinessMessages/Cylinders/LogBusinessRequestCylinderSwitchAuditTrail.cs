/*
 * Builds one audit message for a cylinder, naming the system, the user, the calling method and the
 * cylinder's CLIQ ID.
 */
using ElvoTor.Managers.Logs.LogBusinessDataModel;
using ElvoTor.Managers.Logs.LogBusinessMessages.Base;
using ElvoTor.Managers.Logs.Types;

namespace ElvoTor.Managers.Logs.LogBusinessMessages.Cylinders
{
    /// <summary>
    /// Audit-log entry for requesting the switch of a cylinder's audit trail.
    /// </summary>
    public class LogBusinessRequestCylinderSwitchAuditTrail : LogBusinessBaseMessage
    {
        public LogBusinessRequestCylinderSwitchAuditTrail(LogBusinessUserInformation userInfo, string systemNumber, string methodName, LogBusinessCLIQEntityIDInformation entityCLIQID)
        {
            SystemNumber = systemNumber;
            UserInformation = userInfo;
            MethodName = methodName;
            // Entity type and action are fixed here; the cylinder goes in EntityID, and
            // EntityMechanicalID is not set.
            EntityType = LogBusinessEntityType.Cylinder;
            EntityID = entityCLIQID;
            Action = LogBusinessAction.RequestSwitchAuditTrail;
        }
    }
}
