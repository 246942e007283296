namespace ElvoTor.Actions.Interfaces
{
    /// <summary>
    /// Definition of the Visitor actions.
    /// </summary>
    public interface IVisitorActions
    {
    }
}
