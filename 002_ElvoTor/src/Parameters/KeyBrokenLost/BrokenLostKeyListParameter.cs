/*
 * Adds nothing to ParameterBase, so an instance differs from others only by its type.
 */
using ElvoTor.Managers.Parameters.DataModel;

namespace ElvoTor.Parameters.KeyBrokenLost
{
    public class BrokenLostKeyListParameter : ParameterBase
    {
        public BrokenLostKeyListParameter()
        {
        }
    }
}
