namespace ElvoTor.Actions.Interfaces
{
    using ElvoTor.DataModel;

    /// <summary>
    /// Definition of the Visitor actions.
    /// </summary>
    public interface IVisitorActions
    {
        void CreateVisitor(Person visitor);
    }
}
