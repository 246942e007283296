/*
 * Describes a CKey update log entry with the acting user, the key's CLIQ ID and the calling
 * method. Only the entity type is fixed; the caller supplies the action, so this one message type
 * covers different kinds of update.
 */
using ElvoTor.Managers.Logs.LogBusinessDataModel;
using ElvoTor.Managers.Logs.LogBusinessMessages.Base;
using ElvoTor.Managers.Logs.Types;
using System;

namespace ElvoTor.Managers.Logs.LogBusinessMessages.CKeys
{
    public class LogBusinessUpdateCKeyMessage : LogBusinessBaseMessage
    {
        public LogBusinessUpdateCKeyMessage(LogBusinessUserInformation userInfo, LogBusinessCLIQEntityIDInformation entityCLIQID, string methodName, LogBusinessAction action)
        {
            UserInformation = userInfo;
            EntityID = entityCLIQID;
            MethodName = methodName;
            EntityType = LogBusinessEntityType.CKey;
            Action = action;
        }
    }
}
