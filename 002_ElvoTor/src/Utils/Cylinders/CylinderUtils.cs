using ElvoTor.DataModel;
using ElvoTor.Types.Cylinders;
using ElvoTor.Types.Lockchart;

namespace ElvoTor.Utils.Cylinders
{
    /// <summary>
    /// Tells the kind of a cylinder from its type: the first letter is side A, the second side B
    /// (E electronic, M mechanical, _ no side).
    /// </summary>
    public class CylinderUtils
    {
        /// <summary>
        /// Whether the cylinder has an electronic side
        /// </summary>
        public bool IsElectronic(Cylinder cylinder)
        {
            return IsElectronic(cylinder, LockchartAccessSide.A) || IsElectronic(cylinder, LockchartAccessSide.B);
        }

        /// <summary>
        /// Whether the given side of the cylinder is electronic: side A in E_, EM, EE and EX, side B
        /// in _E, ME and EE, both sides in EE
        /// </summary>
        public bool IsElectronic(Cylinder cylinder, LockchartAccessSide side)
        {
            switch (cylinder.Type)
            {
                case CylinderType.EE:
                    return side != LockchartAccessSide.None;

                case CylinderType.E_:
                case CylinderType.EM:
                case CylinderType.EX:
                    return side == LockchartAccessSide.A;

                case CylinderType._E:
                case CylinderType.ME:
                    return side == LockchartAccessSide.B;
            }

            return false;
        }

        /// <summary>
        /// Whether the cylinder has no electronic side
        /// </summary>
        public bool IsMechanical(Cylinder cylinder)
        {
            return cylinder.Type == CylinderType.M_ || cylinder.Type == CylinderType._M || cylinder.Type == CylinderType.MM;
        }

        /// <summary>
        /// Whether the cylinder has one side only
        /// </summary>
        public bool IsSingle(Cylinder cylinder)
        {
            return cylinder.Type == CylinderType.E_ || cylinder.Type == CylinderType._E || cylinder.Type == CylinderType.M_ || cylinder.Type == CylinderType._M;
        }

        /// <summary>
        /// Whether the cylinder has one electronic side: E_, _E, EM and ME
        /// </summary>
        public bool IsSingleElectronic(Cylinder cylinder)
        {
            return cylinder.Type == CylinderType.E_ || cylinder.Type == CylinderType._E || cylinder.Type == CylinderType.EM || cylinder.Type == CylinderType.ME;
        }

        /// <summary>
        /// Whether the cylinder is electronic, not on one side only: EE and EX
        /// </summary>
        public bool IsDoubleElectronic(Cylinder cylinder)
        {
            return IsElectronic(cylinder) && !IsSingleElectronic(cylinder);
        }
    }
}
