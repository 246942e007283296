using ElvoTor.Managers.Parameters.DataModel;

namespace ElvoTor.Parameters.Cylinders
{
    /// <summary>
    /// Cylinder sides chosen in the select cylinder side view.
    /// </summary>
    public class CylinderSideSelectedParameter : ParameterBase
    {
        public CylinderSideSelectedParameter(bool aSide, bool bSide)
        {
            ASide = aSide;
            BSide = bSide;
        }

        public bool ASide { get; private set; }
        public bool BSide { get; private set; }
    }
}
