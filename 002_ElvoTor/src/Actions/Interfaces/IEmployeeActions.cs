namespace ElvoTor.Actions.Interfaces
{
    using ElvoTor.DataModel;

    /// <summary>
    /// Definition of the Employee actions.
    /// </summary>
    public interface IEmployeeActions
    {
        void CreateEmployee(Person employee);
    }
}
