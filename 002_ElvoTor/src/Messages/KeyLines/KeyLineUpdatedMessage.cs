using ElvoTor.DataModel;
using ElvoTor.Managers.Messages.DataModel;

namespace ElvoTor.Messages.KeyLines
{
    /// <summary>
    /// Sent when a key line has been updated.
    /// </summary>
    public class KeyLineUpdatedMessage : MessageBase
    {
        public KeyLineUpdatedMessage(KeyLine keyLine)
        {
            KeyLine = keyLine;
        }

        public KeyLine KeyLine { get; private set; }
    }
}
