/*
 * Checks whether the remote controller needs new application software or a new OS package and, if
 * so, uploads it under a progress view. Both methods follow the same path. They find a local
 * folder, require exactly one matching file and parse its file name as major_minor. They then ask
 * the controller for its current version over REST, pass both versions to IsUpdateRequired, and
 * run the upload through ShowProgressView. The final outcome is read from
 * UpdateControllerSoftwareResultParameter once ShowProgressView returns. Every failure, including
 * any exception, becomes ControllerSoftwareUpdateResult.Error.
 */
using System;
using System.Net;
using System.Threading.Tasks;
namespace ElvoTor.Services
{
    /// <summary>Controllers Service</summary>
    internal sealed partial class ControllersService : ElvoTor.Services.Base.DataServiceBase<ElvoTor.DataModel.Controller, int>, ElvoTor.Services.Interfaces.IControllersService
    {
        /// <summary>
        /// Returns NotNeeded when the controller's version does not call for an update. Otherwise
        /// it returns whatever result the parameter holds after the upload view, or Error when any
        /// step fails.
        /// </summary>
        public async Task<ElvoTor.RemoteController.DataModel.ControllerSoftwareUpdateResult> UpdateControllerSoftwareAsync()
        {
            try
            {
                LogManager.LogRemote(StringTable.Get(1404981));
                ElvoTor.Managers.Locations.Interfaces.ILocationManager locationManager = ElvoTor.Utils.DependencyInjection.ServiceLocator.Current.GetService<ElvoTor.Managers.Locations.Interfaces.ILocationManager>();
                // The folder must already exist; a missing folder ends the method with Error
                // before any controller call is made.
                string softwareLocation = locationManager.GetControllerSoftwareLocation(false);
                if (!System.IO.Directory.Exists(softwareLocation))
                {
                    return ElvoTor.RemoteController.DataModel.ControllerSoftwareUpdateResult.Error;
                }

                string[] files = System.IO.Directory.GetFiles(softwareLocation, StringTable.Get(1405036));
                // Zero files or several matching files both give Error, since the version would be
                // ambiguous and no file is picked.
                if (files.Length != 1)
                {
                    return ElvoTor.RemoteController.DataModel.ControllerSoftwareUpdateResult.Error;
                }

                // Only the last extension is stripped and empty pieces are dropped. So "3_12" and
                // "3__12" both give ["3","12"], while "3_12_1" gives three parts and fails the
                // next check.
                string[] versionParts = System.IO.Path.GetFileNameWithoutExtension(System.IO.Path.GetFileName(files[0])).Split(new char[1] { '_' }, StringSplitOptions.RemoveEmptyEntries);
                if (versionParts.Length != 2)
                {
                    return ElvoTor.RemoteController.DataModel.ControllerSoftwareUpdateResult.Error;
                }

                // A name such as "3_12.beta.bin" leaves "12.beta" as the second part, so the minor
                // TryParse fails and the method returns Error.
                if (!int.TryParse(versionParts[0], out int majorVersion))
                {
                    return ElvoTor.RemoteController.DataModel.ControllerSoftwareUpdateResult.Error;
                }

                if (!int.TryParse(versionParts[1], out int minorVersion))
                {
                    return ElvoTor.RemoteController.DataModel.ControllerSoftwareUpdateResult.Error;
                }

                LogManager.LogRemote(StringTable.Get(1405055));
                // This request is made only after the local file has been validated, so a bad
                // package never causes controller traffic.
                ElvoTor.RestUtils.RestResult<ElvoTor.RemoteController.DataModel.ControllerVersion> versionResult = await GetControllerVersionAsync();
                LogManager.LogRemote(StringTable.Get(1405104) + versionResult.StatusCode);
                // Data is read only after IsOK succeeds; any other status returns Error without
                // touching versionResult.Data.
                if (!versionResult.IsOK())
                {
                    return ElvoTor.RemoteController.DataModel.ControllerSoftwareUpdateResult.Error;
                }

                LogManager.LogRemote(StringTable.Get(1405181) + majorVersion + StringTable.Get(31935) + minorVersion);
                LogManager.LogRemote(StringTable.Get(1405254) + versionResult.Data.MajorVersion + StringTable.Get(31935) + versionResult.Data.MinorVersion);
                // The controller's reported version and the parsed file version are compared only
                // inside IsUpdateRequired. This method just maps a false result to NotNeeded.
                if (!IsUpdateRequired(versionResult.Data, majorVersion, minorVersion))
                {
                    LogManager.LogRemote(StringTable.Get(1405341));
                    return ElvoTor.RemoteController.DataModel.ControllerSoftwareUpdateResult.NotNeeded;
                }

                ElvoTor.Actions.Interfaces.IProgressViewActions progressViewActions = ElvoTor.Utils.DependencyInjection.ServiceLocator.Current.GetService<ElvoTor.Actions.Interfaces.IProgressViewActions>();
                LogManager.LogRemote(StringTable.Get(1405390));
                // The upload runs inside the progress view's callback, which captures the folder
                // path and the parsed version numbers. Cancel is turned off for this task.
                progressViewActions.ShowProgressView(ElvoTor.UIModel.ViewProgressTasks.ViewProgressTaskIDs.UpdateControllerSoftware, LanguageManager[StringTable.Get(40904)], enableCancel: false, LanguageManager[StringTable.Get(1405544)], async () => await UploadControllerSoftwareAsync(softwareLocation, majorVersion, minorVersion), disableAppInputBlocker: true);
                ElvoTor.Managers.Parameters.Interfaces.IParameterManager parameterManager = ElvoTor.Utils.DependencyInjection.ServiceLocator.Current.GetService<ElvoTor.Managers.Parameters.Interfaces.IParameterManager>();
                // The upload's outcome is not returned directly. It is read back from this
                // parameter after ShowProgressView returns, and if no parameter exists the method
                // falls through to Error.
                if (parameterManager.ExistsParameter<ElvoTor.Parameters.Remote.UpdateControllerSoftwareResultParameter>())
                {
                    return parameterManager.GetParameter<ElvoTor.Parameters.Remote.UpdateControllerSoftwareResultParameter>().Result;
                }

                return ElvoTor.RemoteController.DataModel.ControllerSoftwareUpdateResult.Error;
            }
            catch (Exception ex)
            {
                // Exceptions from service lookup, file access, the REST call or the progress view
                // are all logged here and reported as Error instead of propagating.
                LogManager.LogException(ex);
                return ElvoTor.RemoteController.DataModel.ControllerSoftwareUpdateResult.Error;
            }
        }

        /// <summary>
        /// Mirrors UpdateControllerSoftwareAsync but uses the OS location and the controller's
        /// package version. The parse rules, exactly-one-file rule and result handling are the
        /// same.
        /// </summary>
        public async Task<ElvoTor.RemoteController.DataModel.ControllerSoftwareUpdateResult> UpdateControllerOSAsync()
        {
            try
            {
                LogManager.LogRemote(StringTable.Get(1405619));
                ElvoTor.Managers.Locations.Interfaces.ILocationManager locationManager = ElvoTor.Utils.DependencyInjection.ServiceLocator.Current.GetService<ElvoTor.Managers.Locations.Interfaces.ILocationManager>();
                string osLocation = locationManager.GetControllerOSLocation(false);
                if (!System.IO.Directory.Exists(osLocation))
                {
                    return ElvoTor.RemoteController.DataModel.ControllerSoftwareUpdateResult.Error;
                }

                // The same file pattern string as the software update is used, so both folders
                // must hold files that match it.
                string[] files = System.IO.Directory.GetFiles(osLocation, StringTable.Get(1405036));
                if (files.Length != 1)
                {
                    return ElvoTor.RemoteController.DataModel.ControllerSoftwareUpdateResult.Error;
                }

                // For example, a file named "5_2" gives major 5 and minor 2, which are later
                // passed to both IsUpdateRequired and the upload.
                string[] versionParts = System.IO.Path.GetFileNameWithoutExtension(System.IO.Path.GetFileName(files[0])).Split(new char[1] { '_' }, StringSplitOptions.RemoveEmptyEntries);
                if (versionParts.Length != 2)
                {
                    return ElvoTor.RemoteController.DataModel.ControllerSoftwareUpdateResult.Error;
                }

                if (!int.TryParse(versionParts[0], out int majorVersion))
                {
                    return ElvoTor.RemoteController.DataModel.ControllerSoftwareUpdateResult.Error;
                }

                if (!int.TryParse(versionParts[1], out int minorVersion))
                {
                    return ElvoTor.RemoteController.DataModel.ControllerSoftwareUpdateResult.Error;
                }

                LogManager.LogRemote(StringTable.Get(1405692));
                ElvoTor.RestUtils.RestResult<ElvoTor.RemoteController.DataModel.ControllerVersion> versionResult = await GetControllerAptPackVersionAsync();
                LogManager.LogRemote(StringTable.Get(1405767) + versionResult.StatusCode);
                if (!versionResult.IsOK())
                {
                    // An InternalServerError status only adds one extra log entry; it still ends
                    // in Error like any other non-OK status.
                    if (versionResult.StatusCode == System.Net.HttpStatusCode.InternalServerError)
                    {
                        LogManager.LogRemote(StringTable.Get(1405870));
                    }

                    return ElvoTor.RemoteController.DataModel.ControllerSoftwareUpdateResult.Error;
                }

                LogManager.LogRemote(StringTable.Get(1405949));
                LogManager.LogRemote(StringTable.Get(1406028) + majorVersion + StringTable.Get(31935) + minorVersion);
                LogManager.LogRemote(StringTable.Get(1406109) + versionResult.Data.MajorVersion + StringTable.Get(31935) + versionResult.Data.MinorVersion);
                // The file version and the controller's package version are compared through the
                // same IsUpdateRequired check used for the software update.
                if (!IsUpdateRequired(versionResult.Data, majorVersion, minorVersion))
                {
                    LogManager.LogRemote(StringTable.Get(1405341));
                    return ElvoTor.RemoteController.DataModel.ControllerSoftwareUpdateResult.NotNeeded;
                }

                ElvoTor.Actions.Interfaces.IProgressViewActions progressViewActions = ElvoTor.Utils.DependencyInjection.ServiceLocator.Current.GetService<ElvoTor.Actions.Interfaces.IProgressViewActions>();
                LogManager.LogRemote(StringTable.Get(1405390));
                // This progress task uses the UploadSecurityUpdate ID rather than
                // UpdateControllerSoftware, and its callback calls UploadControllerOSAsync.
                progressViewActions.ShowProgressView(ElvoTor.UIModel.ViewProgressTasks.ViewProgressTaskIDs.UploadSecurityUpdate, LanguageManager[StringTable.Get(40904)], enableCancel: false, LanguageManager[StringTable.Get(1405544)], async () => await UploadControllerOSAsync(osLocation, majorVersion, minorVersion), disableAppInputBlocker: true);
                ElvoTor.Managers.Parameters.Interfaces.IParameterManager parameterManager = ElvoTor.Utils.DependencyInjection.ServiceLocator.Current.GetService<ElvoTor.Managers.Parameters.Interfaces.IParameterManager>();
                // The same UpdateControllerSoftwareResultParameter type is read here as for the
                // software update. Both methods therefore report their outcome through one shared
                // parameter.
                if (parameterManager.ExistsParameter<ElvoTor.Parameters.Remote.UpdateControllerSoftwareResultParameter>())
                {
                    return parameterManager.GetParameter<ElvoTor.Parameters.Remote.UpdateControllerSoftwareResultParameter>().Result;
                }

                return ElvoTor.RemoteController.DataModel.ControllerSoftwareUpdateResult.Error;
            }
            catch (Exception ex)
            {
                // As in the software path, any exception is logged and turned into Error so
                // callers always receive a result value.
                LogManager.LogException(ex);
                return ElvoTor.RemoteController.DataModel.ControllerSoftwareUpdateResult.Error;
            }
        }
    }
}
