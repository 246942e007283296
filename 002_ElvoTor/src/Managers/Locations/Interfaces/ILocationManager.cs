/*
 * Declares the folders the program uses, each returned as a path string. LanguageLoader, for one,
 * joins GetLanguagesLocation with a formatted file name to find a language file. Implementers must
 * also support Dispose.
 */
namespace ElvoTor.Managers.Locations.Interfaces
{
    using System;
    using ElvoTor.Managers.Base;

    /// <summary>
    /// Definition of the locations Manager: the program's folders.
    /// </summary>
    public interface ILocationManager : IManagerBase, IDisposable
    {
        string GetExeLocation();
        string GetLanguagesLocation();
        string GetPersonTemplatesLocation();
        string Get3rdPartyLicensesLocation();
        string GetLogsLocation();
        string GetMyDocumentsLocation();
        string GetBackupLocation();
        string GetAutomaticBackupLocation();
        string GetRemoteCertificatesLocation();
        string GetControllerDownloadUpdateFileLocation();
    }
}
