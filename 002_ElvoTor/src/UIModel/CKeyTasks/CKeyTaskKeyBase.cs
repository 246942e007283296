/*
 * Extends CKeyTaskBase with the F code, group and UID of an electronic key, so a task names both
 * the cylinder and the key. The constructor passes its first three arguments to the base and keeps
 * the last three, and all six properties stay fixed after construction.
 */
using ElvoTor.CLIQApi.Types;

namespace ElvoTor.UIModel.CKeyTasks
{
    /// <summary>
    /// Cylinder and electronic key a C-Key task is for.
    /// </summary>
    public abstract class CKeyTaskKeyBase : CKeyTaskBase
    {
        /// <summary>
        /// Arguments are the cylinder triple followed by the key triple; because the types match,
        /// passing them swapped still compiles.
        /// </summary>
        protected CKeyTaskKeyBase(CLIQAPIFCode cylinderFCode, int cylinderGroup, int cylinderUID, CLIQAPIFCode electronicKeyFCode, int electronicKeyGroup, int electronicKeyUID)
            : base(cylinderFCode, cylinderGroup, cylinderUID)
        {
            ElectronicKeyFCode = electronicKeyFCode;
            ElectronicKeyGroup = electronicKeyGroup;
            ElectronicKeyUID = electronicKeyUID;
        }

        public CLIQAPIFCode ElectronicKeyFCode { get; private set; }

        public int ElectronicKeyGroup { get; private set; }

        public int ElectronicKeyUID { get; private set; }
    }
}
