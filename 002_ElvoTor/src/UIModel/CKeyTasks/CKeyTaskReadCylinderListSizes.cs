using ElvoTor.CLIQApi.Types;

namespace ElvoTor.UIModel.CKeyTasks
{
    /// <summary>
    /// Reads the list sizes of a cylinder.
    /// </summary>
    public class CKeyTaskReadCylinderListSizes : CKeyTaskBase
    {
        public CKeyTaskReadCylinderListSizes(CLIQAPIFCode cylinderFCode, int cylinderGroup, int cylinderUID)
            : base(cylinderFCode, cylinderGroup, cylinderUID)
        {
        }
    }
}
