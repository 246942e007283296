using ElvoTor.CLIQApi.Types;

namespace ElvoTor.UIModel.CKeyTasks
{
    /// <summary>
    /// Deletes a key from the list of unauthorized keys of a cylinder.
    /// </summary>
    public class CKeyTaskDeleteKeyFromLOUK : CKeyTaskBase
    {
        public CKeyTaskDeleteKeyFromLOUK(CLIQAPIFCode cylinderFCode, int cylinderGroup, int cylinderUID, CLIQAPIFCode electronicKeyFCode, int electronicKeyGroup, int electronicKeyUID)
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
