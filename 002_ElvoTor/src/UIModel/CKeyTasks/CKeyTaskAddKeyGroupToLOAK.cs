using ElvoTor.CLIQApi.Types;

namespace ElvoTor.UIModel.CKeyTasks
{
    /// <summary>
    /// Adds a key group to the list of authorized keys of a cylinder.
    /// </summary>
    public class CKeyTaskAddKeyGroupToLOAK : CKeyTaskKeyGroupBase
    {
        public CKeyTaskAddKeyGroupToLOAK(CLIQAPIFCode cylinderFCode, int cylinderGroup, int cylinderUID, CLIQAPIFCode keyGroupFCode, int keyGroupGroup)
            : base(cylinderFCode, cylinderGroup, cylinderUID, keyGroupFCode, keyGroupGroup)
        {
        }
    }
}
