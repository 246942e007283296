using ElvoTor.DataModel;
using ElvoTor.Managers.Parameters.DataModel;

namespace ElvoTor.Parameters.Keys
{
    /// <summary>
    /// Key whose accesses are copied and the key they are copied to.
    /// </summary>
    public class KeysToCopyParameter : ParameterBase
    {
        public KeysToCopyParameter(ElectronicKey sourceKey, ElectronicKey targetKey)
        {
            SourceKey = sourceKey;
            TargetKey = targetKey;
        }

        public ElectronicKey SourceKey { get; private set; }
        public ElectronicKey TargetKey { get; private set; }
    }
}
