namespace ElvoTor.DataModel.Interfaces
{
    /// <summary>
    /// Marks a data record.
    /// </summary>
    public interface IEntity
    {
    }
}
