namespace ElvoTor.Actions.Interfaces
{
    using ElvoTor.Managers.Database.DataModel;

    /// <summary>
    /// Definition of the Database actions.
    /// </summary>
    public interface IDatabaseActions
    {
        DatabaseConnectionInformation ShowDatabaseConnectionSettings();
    }
}
