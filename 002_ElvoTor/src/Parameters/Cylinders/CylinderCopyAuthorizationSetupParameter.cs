using ElvoTor.DataModel;
using ElvoTor.Managers.Parameters.DataModel;

namespace ElvoTor.Parameters.Cylinders
{
    /// <summary>
    /// Opens the copy authorization view for the given cylinder.
    /// </summary>
    public class CylinderCopyAuthorizationSetupParameter : ParameterBase
    {
        public CylinderCopyAuthorizationSetupParameter(Cylinder cylinder)
        {
            Cylinder = cylinder;
        }

        public Cylinder Cylinder { get; private set; }
    }
}
