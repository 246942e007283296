using ElvoTor.DataModel;
using ElvoTor.Managers.Messages.DataModel;

namespace ElvoTor.Messages.KeyLines
{
    /// <summary>
    /// Sent when a key line has been created.
    /// </summary>
    public class KeyLineCreatedMessage : MessageBase
    {
        public KeyLineCreatedMessage(KeyLine keyLine)
        {
            KeyLine = keyLine;
        }

        public KeyLine KeyLine { get; private set; }
    }
}
