using ElvoTor.Managers.Messages.DataModel;

namespace ElvoTor.Messages.Systems
{
    /// <summary>
    /// Sent when the encrypted firmwares of the system have changed.
    /// </summary>
    public class EncryptedFirmwaresChangedMessage : MessageBase
    {
    }
}
