namespace ElvoTor.Actions.Interfaces
{
    /// <summary>
    /// Definition of the Database actions.
    /// </summary>
    public interface IDatabaseActions
    {
    }
}
