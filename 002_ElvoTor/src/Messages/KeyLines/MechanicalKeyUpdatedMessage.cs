using ElvoTor.DataModel;
using ElvoTor.Managers.Messages.DataModel;

namespace ElvoTor.Messages.KeyLines
{
    /// <summary>
    /// Sent when a mechanical key has been updated.
    /// </summary>
    public class MechanicalKeyUpdatedMessage : MessageBase
    {
        public MechanicalKeyUpdatedMessage(MechanicalKey mechanicalKey)
        {
            MechanicalKey = mechanicalKey;
        }

        public MechanicalKey MechanicalKey { get; private set; }
    }
}
