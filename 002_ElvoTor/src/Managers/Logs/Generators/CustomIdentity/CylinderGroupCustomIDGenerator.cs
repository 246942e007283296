/*
 * Builds a one-line log identity for a cylinder group from a fixed label and the group's Name,
 * e.g. Name "North" gives "Person Name: North".
 */
using ElvoTor.DataModel;

namespace ElvoTor.Managers.Logs.Generators.CustomIdentity
{
    public class CylinderGroupCustomIDGenerator
    {
        public CylinderGroupCustomIDGenerator()
        {

        }

        public string GenerateCustomIdentity(CylinderGroup cylinderGroup)
        {
            return "Person Name: " + cylinderGroup.Name;
        }
    }
}
