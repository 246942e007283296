using ElvoTor.Managers.Logs.LogBusinessDataModel;
using ElvoTor.Managers.Logs.LogBusinessMessages.Base;
using ElvoTor.Managers.Logs.Types;

namespace ElvoTor.Managers.Logs.LogBusinessMessages.HandIn
{
    /// <summary>
    /// Audit-log entry for handing in a mechanical key; the identity names the key and its holder.
    /// </summary>
    public class LogBusinessHandInMechanicalKeyMessage : LogBusinessBaseMessage
    {
        public LogBusinessHandInMechanicalKeyMessage(LogBusinessUserInformation userInfo, LogBusinessCustomEntityIDInformation customEntityID)
        {
            UserInformation = userInfo;
            EntityCustomID = customEntityID;
            EntityType = LogBusinessEntityType.HandIn;
            Action = LogBusinessAction.HandIn;
        }
    }
}
