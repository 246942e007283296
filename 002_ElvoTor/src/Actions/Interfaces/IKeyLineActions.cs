namespace ElvoTor.Actions.Interfaces
{
    /// <summary>
    /// Definition of the Key line actions.
    /// </summary>
    public interface IKeyLineActions
    {
    }
}
