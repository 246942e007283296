using ElvoTor.Managers.Parameters.DataModel;

namespace ElvoTor.Parameters.Cards
{
    /// <summary>
    /// Opens the card of the given element.
    /// </summary>
    public class ShowCardParameter : ParameterBase
    {
        public ShowCardParameter(object element)
        {
            Element = element;
        }

        public object Element { get; private set; }
    }
}
