using System.Collections.Generic;
using ElvoTor.DataModel;
using ElvoTor.Managers.Messages.DataModel;

namespace ElvoTor.Messages.KeyLines
{
    /// <summary>
    /// Sent when several mechanical keys have been created at once. The sender fills the list.
    /// </summary>
    public class MultipleMechanicalKeyCreatedMessage : MessageBase
    {
        public MultipleMechanicalKeyCreatedMessage()
        {
            MechanicalKeys = new List<MechanicalKey>();
        }

        public List<MechanicalKey> MechanicalKeys { get; private set; }
    }
}
