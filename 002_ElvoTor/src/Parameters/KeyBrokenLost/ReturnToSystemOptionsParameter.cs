/*
 * Stores a key status as a plain object, so any value or null is accepted and callers must cast
 * it.
 */
using ElvoTor.Managers.Parameters.DataModel;

namespace ElvoTor.Parameters.KeyBrokenLost
{
    public class ReturnToSystemOptionsParameter : ParameterBase
    {
        public ReturnToSystemOptionsParameter(object keyStatus)
        {
            KeyStatus = keyStatus;
        }

        public object KeyStatus { get; internal set; }
    }
}
