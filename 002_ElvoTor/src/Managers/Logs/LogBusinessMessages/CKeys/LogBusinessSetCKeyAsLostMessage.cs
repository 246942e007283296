/*
 * Describes a log entry for a CKey marked lost, with the acting user, the key's CLIQ ID and the
 * calling method. Entity type CKey and action SetAsLost are fixed, and no system number is
 * assigned.
 */
using ElvoTor.Managers.Logs.LogBusinessDataModel;
using ElvoTor.Managers.Logs.LogBusinessMessages.Base;
using ElvoTor.Managers.Logs.Types;
using System;

namespace ElvoTor.Managers.Logs.LogBusinessMessages.CKeys
{
    public class LogBusinessSetCKeyAsLostMessage : LogBusinessBaseMessage
    {
        public LogBusinessSetCKeyAsLostMessage(LogBusinessUserInformation userInfo, LogBusinessCLIQEntityIDInformation entityCLIQID, string methodName)
        {
            UserInformation = userInfo;
            EntityID = entityCLIQID;
            MethodName = methodName;
            EntityType = LogBusinessEntityType.CKey;
            Action = LogBusinessAction.SetAsLost;
        }
    }
}
