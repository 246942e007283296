using ElvoTor.DataModel;
using ElvoTor.Managers.Messages.DataModel;

namespace ElvoTor.Messages.KeyLines
{
    /// <summary>
    /// Sent when a key line has been deleted.
    /// </summary>
    public class KeyLineDeletedMessage : MessageBase
    {
        public KeyLineDeletedMessage(KeyLine keyLine)
        {
            KeyLine = keyLine;
        }

        public KeyLine KeyLine { get; private set; }
    }
}
