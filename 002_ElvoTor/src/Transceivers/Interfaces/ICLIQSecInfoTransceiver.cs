namespace ElvoTor.Transceivers.Interfaces
{
    /// <summary>
    /// CLIQ secure information of a system.
    /// </summary>
    public interface ICLIQSecInfoTransceiver
    {
        string GetCLIQSecInfoBySystem(int idSystem);
        void CreateCLIQSecInfo(int idSystem, string cliqSecureInformation);
        void DeleteCLIQSecInfoBySystem(int idSystem);
    }
}
