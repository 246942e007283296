using ElvoTor.DataModel;
using ElvoTor.Managers.Messages.DataModel;

namespace ElvoTor.Messages.KeyLines
{
    /// <summary>
    /// Sent when a key group has been updated.
    /// </summary>
    public class KeyGroupUpdatedMessage : MessageBase
    {
        public KeyGroupUpdatedMessage(KeyGroup keyGroup)
        {
            KeyGroup = keyGroup;
        }

        public KeyGroup KeyGroup { get; private set; }
    }
}
