namespace ElvoTor.Actions.Interfaces
{
    /// <summary>
    /// Definition of the Employee actions.
    /// </summary>
    public interface IEmployeeActions
    {
    }
}
