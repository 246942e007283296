using ElvoTor.DataModel;
using ElvoTor.Managers.Messages.DataModel;

namespace ElvoTor.Messages.KeyLines
{
    /// <summary>
    /// Sent when a mechanical key has been deleted.
    /// </summary>
    public class MechanicalKeyDeletedMessage : MessageBase
    {
        public MechanicalKeyDeletedMessage(MechanicalKey mechanicalKey)
        {
            MechanicalKey = mechanicalKey;
        }

        public MechanicalKey MechanicalKey { get; private set; }
    }
}
