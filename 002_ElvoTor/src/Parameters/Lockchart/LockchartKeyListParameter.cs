using ElvoTor.Managers.Parameters.DataModel;

namespace ElvoTor.Parameters.Lockchart
{
    /// <summary>
    /// Left when the lockchart key list is loaded.
    /// </summary>
    public class LockchartKeyListParameter : ParameterBase
    {
        public LockchartKeyListParameter()
        {
        }
    }
}
