using System;
using ElvoTor.DataModel;
using ElvoTor.DataModel.SubModel.Accesses;
using ElvoTor.Types.Accesses;
using ElvoTor.Types.Cylinders;
using ElvoTor.Types.Lockchart;
using ElvoTor.Utils.Cylinders;

namespace ElvoTor.Utils.Lockchart
{
    /// <summary>
    /// Tells whether a key opens a cylinder from the key's lockchart cell: a side opens when its
    /// access is ON or Plus (granted or planned to be granted), or for a dynamic key an ON_ or
    /// Plus_ value; a lost key's cylinder list reads the cylinder part instead.
    /// </summary>
    public class LockchartAccessesUtils
    {
        private readonly CylinderUtils cylinderUtils = new CylinderUtils();

        /// <summary>
        /// Whether an electronic key with this access opens the cylinder, on any of its sides.
        /// </summary>
        public CanKeyOpenCylinderType CanElectronicKeyOpenCylinder(Cylinder cylinder, AccessTypes access)
        {
            return CanKeyOpenCylinder(cylinder, access, true, true, true, true, Opens);
        }

        /// <summary>
        /// As CanElectronicKeyOpenCylinder, counting only the sides chosen in the report options
        /// (electronic or mechanical side A, electronic or mechanical side B).
        /// </summary>
        public CanKeyOpenCylinderType CanElectronicKeyOpenCylinderForReports(Cylinder cylinder, AccessTypes access, bool aSide, bool aSideMechanical, bool bSide, bool bSideMechanical)
        {
            return CanKeyOpenCylinder(cylinder, access, aSide, aSideMechanical, bSide, bSideMechanical, Opens);
        }

        /// <summary>
        /// Whether a mechanical key with this access opens the cylinder: it opens mechanical sides
        /// only.
        /// </summary>
        public CanKeyOpenCylinderType CanMechanicalKeyOpenCylinder(Cylinder cylinder, AccessTypes access)
        {
            return CanKeyOpenCylinder(cylinder, access, false, true, false, true, Opens);
        }

        /// <summary>
        /// As CanMechanicalKeyOpenCylinder, counting only the sides chosen in the report options.
        /// </summary>
        public CanKeyOpenCylinderType CanMechanicalKeyOpenCylinderForReports(Cylinder cylinder, AccessTypes access, bool aSide, bool bSide)
        {
            return CanKeyOpenCylinder(cylinder, access, false, aSide, false, bSide, Opens);
        }

        /// <summary>
        /// On which electronic sides of the cylinder a cylinder edit-mode click takes the
        /// electronic key's access away: where the side's cylinder part is ON or Plus (a plain
        /// value is its cylinder part).
        /// </summary>
        public CanKeyOpenCylinderType CanElectronicKeyLoseCylinder(Cylinder cylinder, AccessTypes access)
        {
            return CanKeyOpenCylinder(cylinder, access, true, false, true, false, CylinderPartOpens);
        }

        private CanKeyOpenCylinderType CanKeyOpenCylinder(Cylinder cylinder, AccessTypes access, bool aSideElectronic, bool aSideMechanical, bool bSideElectronic, bool bSideMechanical, Func<AccessType, bool> opens)
        {
            bool opensA = HasSide(cylinder, LockchartAccessSide.A) && opens(access.A)
                && (cylinderUtils.IsElectronic(cylinder, LockchartAccessSide.A) ? aSideElectronic : aSideMechanical);
            bool opensB = HasSide(cylinder, LockchartAccessSide.B) && opens(access.B)
                && (cylinderUtils.IsElectronic(cylinder, LockchartAccessSide.B) ? bSideElectronic : bSideMechanical);

            if (!opensA && !opensB)
                return CanKeyOpenCylinderType.No;
            if (cylinderUtils.IsSingle(cylinder))
                return CanKeyOpenCylinderType.Yes;
            if (opensA && opensB)
                return CanKeyOpenCylinderType.Both;
            return opensA ? CanKeyOpenCylinderType.ASide : CanKeyOpenCylinderType.BSide;
        }

        private static bool HasSide(Cylinder cylinder, LockchartAccessSide side)
        {
            switch (cylinder.Type)
            {
                case CylinderType.E_:
                case CylinderType.M_:
                case CylinderType.EX:
                    return side == LockchartAccessSide.A;
                case CylinderType._E:
                case CylinderType._M:
                    return side == LockchartAccessSide.B;
                case CylinderType.None:
                    return false;
            }
            return true;
        }

        private static bool Opens(AccessType accessType)
        {
            switch (accessType)
            {
                case AccessType.ON:
                case AccessType.Plus:
                case AccessType.ON_OFF:
                case AccessType.ON_ON:
                case AccessType.ON_Minus:
                case AccessType.ON_Plus:
                case AccessType.Plus_OFF:
                case AccessType.Plus_ON:
                case AccessType.Plus_Minus:
                case AccessType.Plus_Plus:
                    return true;
            }
            return false;
        }

        private static bool CylinderPartOpens(AccessType accessType)
        {
            switch (accessType)
            {
                case AccessType.ON:
                case AccessType.Plus:
                case AccessType.OFF_ON:
                case AccessType.OFF_Plus:
                case AccessType.ON_ON:
                case AccessType.ON_Plus:
                case AccessType.Plus_ON:
                case AccessType.Plus_Plus:
                case AccessType.Minus_ON:
                case AccessType.Minus_Plus:
                    return true;
            }
            return false;
        }
    }
}
