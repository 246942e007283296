namespace ElvoTor.Actions.Interfaces
{
    /// <summary>
    /// Definition of the Hand out in text templates actions.
    /// </summary>
    public interface IHandOutInTextTemplatesActions
    {
    }
}
