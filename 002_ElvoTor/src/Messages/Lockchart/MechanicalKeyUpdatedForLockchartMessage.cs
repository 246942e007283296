using ElvoTor.DataModel;
using ElvoTor.Managers.Messages.DataModel;

namespace ElvoTor.Messages.Lockchart
{
    /// <summary>
    /// Sent when a mechanical key has been updated and may have changed its key line.
    /// </summary>
    public class MechanicalKeyUpdatedForLockchartMessage : MessageBase
    {
        public MechanicalKeyUpdatedForLockchartMessage(MechanicalKey mechanicalKey, int idOldKeyLine, int idNewKeyLine)
        {
            MechanicalKey = mechanicalKey;
            IDOldKeyLine = idOldKeyLine;
            IDNewKeyLine = idNewKeyLine;
        }

        public MechanicalKey MechanicalKey { get; private set; }
        public int IDOldKeyLine { get; private set; }
        public int IDNewKeyLine { get; private set; }
    }
}
