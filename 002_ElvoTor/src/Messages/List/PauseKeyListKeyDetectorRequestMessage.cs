using ElvoTor.Managers.Messages.DataModel;

namespace ElvoTor.Messages.List
{
    /// <summary>
    /// Asks the key list to pause its key detector.
    /// </summary>
    public class PauseKeyListKeyDetectorRequestMessage : MessageBase
    {
    }
}
