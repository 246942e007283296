namespace ElvoTor.Managers.Base
{
    using System;

    /// <summary>
    /// Base of the program's managers.
    /// </summary>
    public abstract class ManagerBase : IManagerBase, IDisposable
    {
        /// <summary>
        /// Releases what the manager holds.
        /// </summary>
        public virtual void Dispose()
        {
        }
    }
}
