/*
 * Extends CKeyTaskBase with a key group given by F code and group number but no UID, so a task
 * names a cylinder and a whole key group.
 */
using ElvoTor.CLIQApi.Types;

namespace ElvoTor.UIModel.CKeyTasks
{
    /// <summary>
    /// Cylinder and key group a C-Key task is for.
    /// </summary>
    public abstract class CKeyTaskKeyGroupBase : CKeyTaskBase
    {
        /// <summary>
        /// The first three arguments go to the base, and the last two set the key group properties.
        /// </summary>
        protected CKeyTaskKeyGroupBase(CLIQAPIFCode cylinderFCode, int cylinderGroup, int cylinderUID, CLIQAPIFCode keyGroupFCode, int keyGroupGroup)
            : base(cylinderFCode, cylinderGroup, cylinderUID)
        {
            KeyGroupFCode = keyGroupFCode;
            KeyGroupGroup = keyGroupGroup;
        }

        public CLIQAPIFCode KeyGroupFCode { get; private set; }

        public int KeyGroupGroup { get; private set; }
    }
}
