using ElvoTor.Managers.Parameters.DataModel;

namespace ElvoTor.Parameters.Keys
{
    /// <summary>
    /// Which accesses are copied to the new key: the key's own and the cylinders'.
    /// </summary>
    public class CopyKeyAccessesSelectedParameter : ParameterBase
    {
        public CopyKeyAccessesSelectedParameter(bool copyKey, bool copyCylinder)
        {
            CopyKey = copyKey;
            CopyCylinder = copyCylinder;
        }

        public bool CopyKey { get; private set; }
        public bool CopyCylinder { get; private set; }
    }
}
