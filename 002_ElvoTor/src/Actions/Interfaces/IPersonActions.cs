namespace ElvoTor.Actions.Interfaces
{
    /// <summary>
    /// Definition of the Person actions.
    /// </summary>
    public interface IPersonActions
    {
    }
}
