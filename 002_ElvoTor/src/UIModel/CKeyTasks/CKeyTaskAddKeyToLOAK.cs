using ElvoTor.CLIQApi.Types;

namespace ElvoTor.UIModel.CKeyTasks
{
    /// <summary>
    /// Adds a key to the list of authorized keys of a cylinder.
    /// </summary>
    public class CKeyTaskAddKeyToLOAK : CKeyTaskKeyBase
    {
        public CKeyTaskAddKeyToLOAK(CLIQAPIFCode cylinderFCode, int cylinderGroup, int cylinderUID, CLIQAPIFCode electronicKeyFCode, int electronicKeyGroup, int electronicKeyUID)
            : base(cylinderFCode, cylinderGroup, cylinderUID, electronicKeyFCode, electronicKeyGroup, electronicKeyUID)
        {
        }
    }
}
