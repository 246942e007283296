/*
 * Stores the key as an untyped object, so callers must know its real type and cast it.
 */
using ElvoTor.Managers.Parameters.DataModel;

namespace ElvoTor.Parameters.KeyBrokenLost
{
    public class SetupReturnToSystemOptionsParameter : ParameterBase
    {
        public SetupReturnToSystemOptionsParameter(object key)
        {
            Key = key;
        }

        public object Key { get; internal set; }
    }
}
