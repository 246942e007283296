using ElvoTor.Managers.Parameters.DataModel;

namespace ElvoTor.Parameters.Cylinders
{
    /// <summary>
    /// Cylinder group a cylinder has left and the one it has joined.
    /// </summary>
    public class CylinderChangedFromCylinderGroupParameter : ParameterBase
    {
        public CylinderChangedFromCylinderGroupParameter(int idOldCylinderGroup, int idNewCylinderGroup)
        {
            IDOldCylinderGroup = idOldCylinderGroup;
            IDNewCylinderGroup = idNewCylinderGroup;
        }

        public int IDOldCylinderGroup { get; private set; }
        public int IDNewCylinderGroup { get; private set; }
    }
}
