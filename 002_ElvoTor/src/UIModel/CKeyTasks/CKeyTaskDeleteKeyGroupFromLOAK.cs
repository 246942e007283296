using ElvoTor.CLIQApi.Types;

namespace ElvoTor.UIModel.CKeyTasks
{
    /// <summary>
    /// Deletes a key group from the list of authorized keys of a cylinder.
    /// </summary>
    public class CKeyTaskDeleteKeyGroupFromLOAK : CKeyTaskKeyGroupBase
    {
        public CKeyTaskDeleteKeyGroupFromLOAK(CLIQAPIFCode cylinderFCode, int cylinderGroup, int cylinderUID, CLIQAPIFCode keyGroupFCode, int keyGroupGroup)
            : base(cylinderFCode, cylinderGroup, cylinderUID, keyGroupFCode, keyGroupGroup)
        {
        }
    }
}
