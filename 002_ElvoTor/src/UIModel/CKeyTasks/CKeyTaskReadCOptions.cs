using ElvoTor.CLIQApi.Types;

namespace ElvoTor.UIModel.CKeyTasks
{
    /// <summary>
    /// Reads the C options of a cylinder.
    /// </summary>
    public class CKeyTaskReadCOptions : CKeyTaskBase
    {
        public CKeyTaskReadCOptions(CLIQAPIFCode cylinderFCode, int cylinderGroup, int cylinderUID)
            : base(cylinderFCode, cylinderGroup, cylinderUID)
        {
        }
    }
}
