using ElvoTor.DataModel;
using ElvoTor.Managers.Parameters.DataModel;

namespace ElvoTor.Parameters.Cylinders
{
    /// <summary>
    /// Opens the select cylinder side view for the given cylinder.
    /// </summary>
    public class CylinderToReprogramParameter : ParameterBase
    {
        public CylinderToReprogramParameter(Cylinder cylinder)
        {
            Cylinder = cylinder;
        }

        public Cylinder Cylinder { get; private set; }
    }
}
