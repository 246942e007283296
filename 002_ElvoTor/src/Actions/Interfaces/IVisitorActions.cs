namespace ElvoTor.Actions.Interfaces
{
    using ElvoTor.DataModel;

    /// <summary>
    /// Definition of the Visitor actions.
    /// </summary>
    public interface IVisitorActions
    {
        /// <summary>
        /// Creates the Visitor.
        /// </summary>
        /// <param name="Visitor">The Visitor.</param>
        void CreateVisitor(Person visitor);
    }
}
