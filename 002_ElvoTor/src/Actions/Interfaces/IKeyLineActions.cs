namespace ElvoTor.Actions.Interfaces
{
    using ElvoTor.DataModel;

    /// <summary>
    /// Definition of the Key line actions.
    /// </summary>
    public interface IKeyLineActions
    {
        void CreateKeyLine(KeyLine keyLine);
    }
}
