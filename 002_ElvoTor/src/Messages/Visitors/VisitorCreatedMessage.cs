using ElvoTor.DataModel;
using ElvoTor.Managers.Messages.DataModel;

namespace ElvoTor.Messages.Visitors
{
    /// <summary>
    /// Sent when a visitor has been created.
    /// </summary>
    public class VisitorCreatedMessage : MessageBase
    {
        public VisitorCreatedMessage(Person visitor)
        {
            Visitor = visitor;
        }

        public Person Visitor { get; private set; }
    }
}
