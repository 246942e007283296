using ElvoTor.DataModel;
using ElvoTor.Managers.Parameters.DataModel;

namespace ElvoTor.Parameters.Cards
{
    /// <summary>
    /// Opens the card of a new visitor.
    /// </summary>
    public class ShowNewVisitorCardParameter : ParameterBase
    {
        public ShowNewVisitorCardParameter(Person visitor)
        {
            Visitor = visitor;
        }

        public Person Visitor { get; private set; }
    }
}
