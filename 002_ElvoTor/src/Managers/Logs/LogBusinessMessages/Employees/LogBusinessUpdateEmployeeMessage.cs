/*
 * Builds the audit message for an updated employee, identified by a custom entity ID, with entity
 * type and action fixed.
 */
using ElvoTor.Managers.Logs.LogBusinessDataModel;
using ElvoTor.Managers.Logs.LogBusinessMessages.Base;
using ElvoTor.Managers.Logs.Types;

namespace ElvoTor.Managers.Logs.LogBusinessMessages.Employees
{
    /// <summary>
    /// Audit-log entry for updating an employee.
    /// </summary>
    public class LogBusinessUpdateEmployeeMessage : LogBusinessBaseMessage
    {
        public LogBusinessUpdateEmployeeMessage(LogBusinessUserInformation userInfo, LogBusinessCustomEntityIDInformation customEntityID, string methodName)
        {
            // Only the custom ID names the employee; SystemNumber, EntityID and EntityMechanicalID
            // are not assigned.
            UserInformation = userInfo;
            EntityCustomID = customEntityID;
            MethodName = methodName;
            EntityType = LogBusinessEntityType.Employee;
            Action = LogBusinessAction.Update;
        }
    }
}
