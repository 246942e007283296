namespace ElvoTor.Managers.Base
{
    using System;
    using ElvoTor.Utils.Base;

    /// <summary>
    /// Base of the program's managers.
    /// </summary>
    public abstract class ManagerBase : PropertyChangedNotifier, IManagerBase, IDisposable
    {
        /// <summary>
        /// Releases what the manager holds.
        /// </summary>
        public virtual void Dispose()
        {
        }
    }
}
