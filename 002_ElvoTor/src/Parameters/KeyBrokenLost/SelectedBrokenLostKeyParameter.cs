/*
 * Wraps one ElectronicKey given to the constructor, with no null check; the internal setter limits
 * replacement to this assembly.
 */
using ElvoTor.DataModel;
using ElvoTor.Managers.Parameters.DataModel;

namespace ElvoTor.Parameters.KeyBrokenLost
{
    public class SelectedBrokenLostKeyParameter : ParameterBase
    {
        public SelectedBrokenLostKeyParameter(ElectronicKey electronicKey)
        {
            ElectronicKey = electronicKey;
        }

        public ElectronicKey ElectronicKey { get; internal set; }
    }
}
