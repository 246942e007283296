/*
 * Sends remote-controller commands through the IControllersService taken from the service locator,
 * logging each request and the status code of its response. Factory reset and log retrieval return
 * nothing to the caller and report results only through logs and message dialogs. Retrieved logs
 * arrive as a filename plus base64 content and are written into the logs folder only after a check
 * that the combined path stays inside it. The revalidated keys report is returned as a transaction
 * ID with a list of keys, and confirmation sends a transaction ID and returns whether the
 * controller answered OK.
 */
using System.Collections.Generic;
using System.IO;
using ElvoTor.CLIQApi.Interfaces;
using ElvoTor.DataModel;
using ElvoTor.RemoteController.DataModel;
using ElvoTor.RestUtils;
using ElvoTor.Services.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Actions.Base;
using ElvoTor.Actions.Interfaces;
using System;
using System.Threading.Tasks;
using ElvoTor.Utils;

namespace ElvoTor.Actions
{
    /// <summary>
    /// Implementation of the IControllerActions interface
    /// </summary>
    public partial class ControllerActions : ActionsBase, IControllerActions
    {
        /// <summary>
        /// Command for resetting controller to factory settings
        /// </summary>
        public async void ResetControllerToFactorySettings()
        {
            LogManager.LogRemote("Command for resetting the controller sent");
            await ServiceLocator.Current?.GetService<IControllersService>()?.ResetControllerToFactorySettings();
        }

        /// <summary>
        /// Command for retrieving controller logs
        /// </summary>
        public async void GetControllerLogs()
        {
            LogManager.LogRemote("Command for getting the controller logs sent");
            var response = await ServiceLocator.Current?.GetService<IControllersService>()?.GetControllerLogs();
            LogManager.LogRemote("Controller logs received, status code: " + response.StatusCode);
            if (response.IsOK())
            {
                var logsLocation = LocationManager.GetLogsLocation();
                // The filename comes from the controller's response, so the combined path can
                // leave the logs folder through ".." segments or a rooted name, which Path.Combine
                // returns as is.
                var filePath = System.IO.Path.Combine(logsLocation, response.Data.Filename);

                // An escaping path is refused with the same failure dialog as a non-OK response,
                // and nothing is written.
                if (!IsInsideFolder(logsLocation, filePath))
                {
                    MessageDialogManager.ShowInformation(LanguageManager["ControllerLogsSaveFailed"]);
                    return;
                }

                // The old file is removed first because FileMode.CreateNew throws if the file
                // already exists.
                if (File.Exists(filePath)) File.Delete(filePath);

                using (FileStream stream = new FileStream(filePath, System.IO.FileMode.CreateNew, System.IO.FileAccess.ReadWrite))
                {
                    // FromBase64String throws FormatException if the content is not valid base64.
                    byte[] bytes = Convert.FromBase64String(response.Data.FileContent);
                    stream.Write(bytes, 0, bytes.Length);
                }

                MessageDialogManager.ShowInformation(LanguageManager["ControllerLogsSaved"]);
            }
            else
            {
                MessageDialogManager.ShowInformation(LanguageManager["ControllerLogsSaveFailed"]);
            }
        }

        private static bool IsInsideFolder(string folder, string path)
        {
            // Both sides are made absolute before comparing. The trailing separator is trimmed and
            // added back exactly once, so "C:\Logs" and "C:\Logs\" both become "C:\Logs\", and
            // "C:\LogsOld\a.txt" does not pass as a prefix match. An empty or null folder means
            // the current directory.
            var baseDir = System.IO.Path.GetFullPath(string.IsNullOrEmpty(folder) ? "." : folder)
                .TrimEnd(System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar) + System.IO.Path.DirectorySeparatorChar;
            // Case is ignored, so "c:\logs\a.txt" counts as inside "C:\Logs\".
            return System.IO.Path.GetFullPath(path).StartsWith(baseDir, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Command for retrieving the revalidated keys report
        /// </summary>
        public async Task<RevalidatedKeysInformation> GetRevalidatedKeysReportAsync()
        {
            LogManager.LogRemote("Command for the revalidated keys report sent");
            var response = await ServiceLocator.Current?.GetService<IControllersService>()?.GetRevalidatedKeysReportAsync();
            LogManager.LogRemote("Revalidated keys report received, status code: " + response.StatusCode);

            if (response.IsOK())
            {
                List<RevalidatedKey> revalidatedKeys = new List<RevalidatedKey>();

                // The key array is copied into a list in its original order, so an empty array
                // gives an empty list, not null.
                for (int i = 0, length = response.Data.RevalidatedKeys.Length; i < length; i++)
                {
                    revalidatedKeys.Add(response.Data.RevalidatedKeys[i]);
                }

                return new RevalidatedKeysInformation()
                {
                    TransactionID = response.Data.TransactionID,
                    RevalidatedKeys = revalidatedKeys
                };
            }
            else
            {
                // Null means the request failed, which callers can tell apart from a report with
                // no keys.
                return null;
            }
        }

        /// <summary>
        /// Command for confirming revalidated keys
        /// </summary>
        public async Task<bool> ConfirmRevalidatedKeysAsync(string transactionId)
        {
            LogManager.LogRemote("Command for confirming the revalidated keys sent");
            var response = await ServiceLocator.Current?.GetService<IControllersService>()?.ConfirmRevalidatedKeysAsync(transactionId);
            LogManager.LogRemote("Revalidated keys confirmation received, status code: " + response.StatusCode);

            // Only the OK status is reported; the response data is not read.
            return response.IsOK();
        }
    }
}
