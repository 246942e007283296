using ElvoTor.DataModel;
using ElvoTor.Managers.Messages.DataModel;

namespace ElvoTor.Messages.KeyLines
{
    /// <summary>
    /// Sent when a mechanical key has been created.
    /// </summary>
    public class MechanicalKeyCreatedMessage : MessageBase
    {
        public MechanicalKeyCreatedMessage(MechanicalKey mechanicalKey)
        {
            MechanicalKey = mechanicalKey;
        }

        public MechanicalKey MechanicalKey { get; private set; }
    }
}
