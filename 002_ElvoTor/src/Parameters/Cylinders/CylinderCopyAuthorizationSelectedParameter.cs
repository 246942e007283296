/*
 * ParameterBase that holds one Cylinder, set by the constructor and read-only afterwards.
 */
using ElvoTor.DataModel;
using ElvoTor.Managers.Parameters.DataModel;

namespace ElvoTor.Parameters.Cylinders
{
    /// <summary>
    /// Cylinder whose accesses are copied.
    /// </summary>
    public class CylinderCopyAuthorizationSelectedParameter : ParameterBase
    {
        public CylinderCopyAuthorizationSelectedParameter(Cylinder selectedCylinder)
        {
            // Kept by reference, so later changes to the cylinder show through this property.
            SelectedCylinder = selectedCylinder;
        }

        public Cylinder SelectedCylinder { get; private set; }
    }
}
