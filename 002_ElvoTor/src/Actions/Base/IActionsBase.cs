namespace ElvoTor.Actions.Base
{
    /// <summary>
    /// Common definition of the program's actions.
    /// </summary>
    public interface IActionsBase
    {
    }
}
