namespace ElvoTor.Actions.Interfaces
{
    using ElvoTor.DataModel;

    /// <summary>
    /// Definition of the Configuration actions.
    /// </summary>
    public interface IConfigurationActions
    {
        Configuration GetConfiguration();

        void UpdateConfiguration(Configuration configuration);
    }
}
