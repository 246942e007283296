using ElvoTor.Managers.Parameters.DataModel;
using ElvoTor.Types.HandOutIn;

namespace ElvoTor.Parameters.HandOutIn
{
    /// <summary>
    /// Opens the hand-in card for a key, from the given place of the program.
    /// </summary>
    public class SetupHandInParameter : ParameterBase
    {
        public SetupHandInParameter(HandInUISource source, object element)
        {
            Source = source;
            Element = element;
        }

        public HandInUISource Source { get; private set; }
        public object Element { get; private set; }
    }
}
