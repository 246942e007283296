/*
 * Builds the audit-log entry recorded when a visitor is deleted. The constructor copies who acted,
 * the entity's custom ID and the calling method into the base message, and fixes the entity type
 * to Visitor and the action to Delete.
 */
using ElvoTor.Managers.Logs.LogBusinessDataModel;
using ElvoTor.Managers.Logs.LogBusinessMessages.Base;
using ElvoTor.Managers.Logs.Types;

namespace ElvoTor.Managers.Logs.LogBusinessMessages.Visitors
{
    /// <summary>
    /// Audit-log entry for deleting a visitor.
    /// </summary>
    public class LogBusinessDeleteVisitorMessage : LogBusinessBaseMessage
    {
        /// <summary>
        /// The arguments are stored as given, with no null checks.
        /// </summary>
        public LogBusinessDeleteVisitorMessage(LogBusinessUserInformation userInfo, LogBusinessCustomEntityIDInformation customEntityID, string methodName)
        {
            UserInformation = userInfo;
            EntityCustomID = customEntityID;
            MethodName = methodName;
            EntityType = LogBusinessEntityType.Visitor;
            Action = LogBusinessAction.Delete;
        }
    }
}
