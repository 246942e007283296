/*
 * A task that carries the list sizes to write to the target cylinder together with the cylinder's
 * ASIC version; both are fixed at construction.
 */
using ElvoTor.CLIQApi.Parts.DataModel.Commands;
using ElvoTor.CLIQApi.Types;

namespace ElvoTor.UIModel.CKeyTasks
{
    /// <summary>
    /// Writes the list sizes of a cylinder.
    /// </summary>
    public class CKeyTaskWriteCylinderListSizes : CKeyTaskBase
    {
        public CKeyTaskWriteCylinderListSizes(CLIQAPIFCode cylinderFCode, int cylinderGroup, int cylinderUID, CLIQAPIWriteCylinderListSizes cylinderListSizes, int cylinderAsicVersion)
            : base(cylinderFCode, cylinderGroup, cylinderUID)
        {
            CylinderListSizes = cylinderListSizes;
            // The ASIC version is stored next to the sizes, so whoever runs the task can read both
            // from the same object.
            CylinderAsicVersion = cylinderAsicVersion;
        }

        public CLIQAPIWriteCylinderListSizes CylinderListSizes { get; private set; }

        public int CylinderAsicVersion { get; private set; }
    }
}
