using ElvoTor.Managers.Parameters.DataModel;

namespace ElvoTor.Parameters.HandOutIn
{
    /// <summary>
    /// Left when the hand-in key list view has been set up.
    /// </summary>
    public class HandInKeyListParameter : ParameterBase
    {
        public HandInKeyListParameter()
        {
        }
    }
}
