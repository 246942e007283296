using ElvoTor.Managers.Messages.DataModel;

namespace ElvoTor.Messages.List
{
    /// <summary>
    /// Asks the key list to resume its key detector.
    /// </summary>
    public class ResumeKeyListKeyDetectorRequestMessage : MessageBase
    {
    }
}
