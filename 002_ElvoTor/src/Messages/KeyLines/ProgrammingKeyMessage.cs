using ElvoTor.Managers.Messages.DataModel;

namespace ElvoTor.Messages.KeyLines
{
    /// <summary>
    /// Sent when a key starts or stops being programmed.
    /// </summary>
    public class ProgrammingKeyMessage : MessageBase
    {
        public ProgrammingKeyMessage(bool programmingKey)
        {
            ProgrammingKey = programmingKey;
        }

        public bool ProgrammingKey { get; private set; }
    }
}
