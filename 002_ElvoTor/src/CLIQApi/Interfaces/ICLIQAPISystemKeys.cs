namespace ElvoTor.CLIQApi.Interfaces
{
    /// <summary>
    /// System keys (C-Keys) of the systems
    /// </summary>
    public interface ICLIQAPISystemKeys
    {
        /// <summary>
        /// Disables a system key
        /// </summary>
        void DisableSystemKey(int idSystem, int group, int uid);
    }
}
