/*
 * Declares the logging channels: free text per area, errors and exceptions, and business audit
 * entries passed as LogBusinessBaseMessage objects. GetCurrentUserInformation supplies the
 * LogBusinessUserInformation that every audit message constructor takes.
 */
namespace ElvoTor.Managers.Logs.Interfaces
{
    using System;
    using ElvoTor.Managers.Base;
    using ElvoTor.Managers.Logs.LogBusinessDataModel;
    using ElvoTor.Managers.Logs.LogBusinessMessages.Base;

    /// <summary>
    /// Definition of the logs Manager
    /// </summary>
    public interface ILogManager : IManagerBase, IDisposable
    {
        void LogTechnical(string text);
        void LogInstaller(string text);
        void LogError(string errorText);
        void LogException(Exception exception);
        void LogCommand(string text, bool showTime);
        void LogRemote(string text);
        void LogRemoteError(string text);
        void LogManageUsers(string text);
        void LogBusiness(LogBusinessBaseMessage message);
        LogBusinessUserInformation GetCurrentUserInformation();
    }
}
