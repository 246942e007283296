namespace ElvoTor.Managers
{
    using ElvoTor.Managers.Base;

    /// <summary>
    /// Definition of the archival manager: while started, it deletes the log files older than the
    /// retention settings keep.
    /// </summary>
    public interface IArchivalManager : IManagerBase
    {
        /// <summary>
        /// Start and Stop bracket the archival checks.
        /// </summary>
        void Start();
        void Stop();
    }
}
