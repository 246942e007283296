/*
 * Holds one ElectronicKey from the constructor; unlike SetupBrokenLostKeyListParameter, it carries
 * no title, only the key.
 */
using ElvoTor.DataModel;
using ElvoTor.Managers.Parameters.DataModel;

namespace ElvoTor.Parameters.KeyBrokenLost
{
    public class SetupBrokenLostOptionsParameter : ParameterBase
    {
        public SetupBrokenLostOptionsParameter(ElectronicKey electronicKey)
        {
            ElectronicKey = electronicKey;
        }

        public ElectronicKey ElectronicKey { get; internal set; }
    }
}
