using ElvoTor.CLIQApi.Types;

namespace ElvoTor.UIModel.CKeyTasks
{
    /// <summary>
    /// Deletes a key from the list of unauthorized keys of a cylinder.
    /// </summary>
    public class CKeyTaskDeleteKeyFromLOUK : CKeyTaskKeyBase
    {
        public CKeyTaskDeleteKeyFromLOUK(CLIQAPIFCode cylinderFCode, int cylinderGroup, int cylinderUID, CLIQAPIFCode electronicKeyFCode, int electronicKeyGroup, int electronicKeyUID)
            : base(cylinderFCode, cylinderGroup, cylinderUID, electronicKeyFCode, electronicKeyGroup, electronicKeyUID)
        {
        }
    }
}
