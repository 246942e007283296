using ElvoTor.CLIQApi.Types;

namespace ElvoTor.UIModel.CKeyTasks
{
    /// <summary>
    /// Adds a key to the list of unauthorized keys of a cylinder.
    /// </summary>
    public class CKeyTaskAddKeyToLOUK : CKeyTaskKeyBase
    {
        public CKeyTaskAddKeyToLOUK(CLIQAPIFCode cylinderFCode, int cylinderGroup, int cylinderUID, CLIQAPIFCode electronicKeyFCode, int electronicKeyGroup, int electronicKeyUID)
            : base(cylinderFCode, cylinderGroup, cylinderUID, electronicKeyFCode, electronicKeyGroup, electronicKeyUID)
        {
        }
    }
}
