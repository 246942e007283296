using ElvoTor.DataModel;
using ElvoTor.Managers.Messages.DataModel;

namespace ElvoTor.Messages.Lockchart
{
    /// <summary>
    /// Sent when the key list has detected a key on the programming device.
    /// </summary>
    public class KeyDetectedInKeyListMessage : MessageBase
    {
        public KeyDetectedInKeyListMessage(ElectronicKey key)
        {
            Key = key;
        }

        public ElectronicKey Key { get; private set; }
    }
}
