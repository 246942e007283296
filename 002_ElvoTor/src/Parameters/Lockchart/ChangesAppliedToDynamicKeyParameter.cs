using ElvoTor.Managers.Parameters.DataModel;

namespace ElvoTor.Parameters.Lockchart
{
    /// <summary>
    /// Left when the lockchart changes have been applied to the dynamic key.
    /// </summary>
    public class ChangesAppliedToDynamicKeyParameter : ParameterBase
    {
        public ChangesAppliedToDynamicKeyParameter()
        {
        }
    }
}
