namespace ElvoTor.DataModel.Interfaces
{
    /// <summary>
    /// A key that overdue hand-out notifications can name.
    /// </summary>
    public interface IOverdueNotificationKey
    {
    }
}
