/*
 * Base of the C-Key tasks; it holds the F code, group and UID that identify the target cylinder,
 * which the constructor sets once and the private setters keep read-only.
 */
using ElvoTor.CLIQApi.Types;

namespace ElvoTor.UIModel.CKeyTasks
{
    /// <summary>
    /// Cylinder a C-Key task is for.
    /// </summary>
    public abstract class CKeyTaskBase
    {
        /// <summary>
        /// Protected, so only subclasses can create an instance.
        /// </summary>
        protected CKeyTaskBase(CLIQAPIFCode cylinderFCode, int cylinderGroup, int cylinderUID)
        {
            CylinderFCode = cylinderFCode;
            CylinderGroup = cylinderGroup;
            CylinderUID = cylinderUID;
        }

        public CLIQAPIFCode CylinderFCode { get; private set; }

        public int CylinderGroup { get; private set; }

        public int CylinderUID { get; private set; }
    }
}
