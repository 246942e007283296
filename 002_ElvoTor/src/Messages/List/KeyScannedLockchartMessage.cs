using ElvoTor.DataModel;
using ElvoTor.Managers.Messages.DataModel;

namespace ElvoTor.Messages.List
{
    /// <summary>
    /// Sent when the lockchart has scanned a key.
    /// </summary>
    public class KeyScannedLockchartMessage : MessageBase
    {
        public KeyScannedLockchartMessage(ElectronicKey electronicKey)
        {
            ElectronicKey = electronicKey;
        }

        public ElectronicKey ElectronicKey { get; private set; }
    }
}
