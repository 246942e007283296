namespace ElvoTor.Actions.Interfaces
{
    /// <summary>
    /// Definition of the Key group actions.
    /// </summary>
    public interface IKeyGroupActions
    {
    }
}
