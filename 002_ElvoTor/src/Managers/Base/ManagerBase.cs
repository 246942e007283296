namespace ElvoTor.Managers.Base
{
    /// <summary>
    /// Base of the program's managers.
    /// </summary>
    public abstract class ManagerBase : IManagerBase
    {
    }
}
