namespace ElvoTor.Managers.Base
{
    /// <summary>
    /// Common definition of the program's managers.
    /// </summary>
    public interface IManagerBase
    {
    }
}
