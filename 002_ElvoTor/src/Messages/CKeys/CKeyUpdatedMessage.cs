using ElvoTor.DataModel;
using ElvoTor.Managers.Messages.DataModel;

namespace ElvoTor.Messages.CKeys
{
    /// <summary>
    /// Sent when a C-Key has been updated.
    /// </summary>
    public class CKeyUpdatedMessage : MessageBase
    {
        public CKeyUpdatedMessage(CKey cKey)
        {
            CKey = cKey;
        }

        public CKey CKey { get; private set; }
    }
}
