using ElvoTor.Managers.Parameters.DataModel;

namespace ElvoTor.Parameters.Lockchart
{
    /// <summary>
    /// Left when the lockchart cylinder list is loaded.
    /// </summary>
    public class LockchartCylinderListParameter : ParameterBase
    {
        public LockchartCylinderListParameter()
        {
        }
    }
}
