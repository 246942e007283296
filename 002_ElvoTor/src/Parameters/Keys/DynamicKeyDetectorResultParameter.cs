using ElvoTor.Managers.Parameters.DataModel;
using ElvoTor.Types.Keys;

namespace ElvoTor.Parameters.Keys
{
    /// <summary>
    /// Result of the last look for a dynamic key in the programming device.
    /// </summary>
    public class DynamicKeyDetectorResultParameter : ParameterBase
    {
        public DynamicKeyDetectorResultParameter(KeyDetectorResult result)
        {
            Result = result;
        }

        public KeyDetectorResult Result { get; private set; }
    }
}
