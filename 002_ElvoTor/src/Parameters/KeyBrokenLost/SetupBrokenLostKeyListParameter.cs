/*
 * Pairs an ElectronicKey with a title string, both taken by the constructor in that order; neither
 * is checked for null or empty values.
 */
using ElvoTor.DataModel;
using ElvoTor.Managers.Parameters.DataModel;

namespace ElvoTor.Parameters.KeyBrokenLost
{
    public class SetupBrokenLostKeyListParameter : ParameterBase
    {
        public SetupBrokenLostKeyListParameter(ElectronicKey electronicKey, string title)
        {
            ElectronicKey = electronicKey;
            Title = title;
        }

        public ElectronicKey ElectronicKey { get; internal set; }
        public string Title { get; internal set; }
    }
}
