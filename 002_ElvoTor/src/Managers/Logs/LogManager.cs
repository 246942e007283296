/*
 * Writes timestamped text lines to per-day log files in the folder given by the location manager.
 * Each public Log method formats one line and hands it to WriteToFile with a LogMode.
 * GetLogFilePath turns that mode into a file suffix prefixed with today's date. WriteToFile opens,
 * appends to and closes the file under a lock for each single line. Other methods list existing
 * log files by suffix and parse the date back out of a file name. They also report the current
 * user for log entries and write a snapshot of OS, memory, .NET Framework, disk and program
 * version details.
 */
using ElvoTor.DataModel;
using ElvoTor.Managers.MessageDialogs.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Managers.Base;
using ElvoTor.Managers.Locations.Interfaces;
using ElvoTor.Context;
using ElvoTor.Managers.Logs.Exceptions;
using ElvoTor.Managers.Logs.Types;
using ElvoTor.Managers.Logs.LogBusinessDataModel;
using ElvoTor.Managers.Logs.LogBusinessMessages.Base;
using ElvoTor.Managers.Logs.Interfaces;
using ElvoTor.Managers.Logs.Exceptions.Base;
using ElvoTor.Managers.Languages.Interfaces;
using ElvoTor.Transceivers.Interfaces;
using System;
using System.IO;
using System.Text;
using System.Management;
using System.Windows;
using System.Collections.Generic;
using Microsoft.VisualBasic.Devices;
using Microsoft.Win32;
using ElvoTor.Utils.Version;


/******************************
 * ElvoTor.Managers.Logs
 * Class: LogManager
 * 
 * Description: Contains the methods to create log files.
 * 
 ******************************/
namespace ElvoTor.Managers.Logs
{
    /// <summary>
    /// Class: LogManager
    /// </summary>
    public class LogManager : ManagerBase, ILogManager
    {
        #region CONSTANTS

        /// <summary>
        /// File name suffixes. Each log file is named as eight date digits followed by one of
        /// these.
        /// </summary>
        private const string LOG_INSTALLER = "_Installer.log";

        private const string LOG_ELVOTOR = "_ElvoTor.log";

        private const string LOG_TECHNICAL = "_Technical.log";

        /// <summary>
        /// Used only to list and date files here; GetLogFilePath maps no LogMode to this suffix.
        /// </summary>
        private const string LOG_CLIQSECAPI = "_PMComAPI.log";

        /// <summary>
        /// Written to by the remote methods, but none of the file listing methods search for it.
        /// </summary>
        private const string LOG_REMOTE = "_Remote.log";

        /// <summary>
        /// Markers put between the timestamp and the text so that error and exception lines stand
        /// out in the technical log.
        /// </summary>
        private const string ERROR = "ERROR!!!!!!!!";

        private const string EXCEPTION = "EXCEPTION********";

        #endregion

        #region ATTRIBUTES

        /// <summary>
        /// Serializes WriteToFile within this instance so that two threads never open the same file
        /// at once. It does not coordinate with other LogManager instances or other processes.
        /// </summary>
        private object _lockObject= new object();

        private bool _logBusinessEnabled;

        private bool _logTechnicalEnabled;

        /// <summary>
        /// These two services are resolved from the service locator on first access and then
        /// cached.
        /// </summary>
        private IMessageDialogManager _messageDialogManager;

        private ILanguageManager _myLanguageManager;

        /// <summary>
        /// Cache for the user loaded by GetUser.
        /// </summary>
        private User _myUser;

        #endregion

        #region INITIALIZATION

        /// <summary>
        /// LogManager
        /// </summary>
        public LogManager() : base()
        {
        }
        
        /// <summary>
        /// Dispose
        /// </summary>
        public override void Dispose()
        {
        }

        #endregion

        #region PROPERTIES

        /// <summary>
        /// MessageDialogManager
        /// </summary>
        private IMessageDialogManager MessageDialogManager
        {
            get
            {
                // A null result from the locator is not cached, so the next access tries to
                // resolve it again.
                if (_messageDialogManager == null)
                {
                    _messageDialogManager = ServiceLocator.Current.GetService<IMessageDialogManager>();
                }

                return _messageDialogManager;
            }
        }

        /// <summary>
        /// LanguageManager
        /// </summary>
        private ILanguageManager LanguageManager
        {
            get
            {
                // Resolved lazily, like MessageDialogManager.
                if (_myLanguageManager == null)
                {
                    _myLanguageManager = ServiceLocator.Current.GetService<ILanguageManager>();
                }

                return _myLanguageManager;
            }
        }

        #endregion

        #region METHODS

        /// <summary>
        /// GetCurrentUserInformation
        /// </summary>
        /// <returns>LogBusinessUserInformation</returns>
        public LogBusinessUserInformation GetCurrentUserInformation()
        {
            // When no user is authenticated, the method returns ID 0 with an empty name.
            if (ProgramContext.Current.Authentication.AuthenticatedUser == null)
            {
                if (ProgramContext.Current.Authentication.AuthenticatedUser == null)
                {
                    return new LogBusinessUserInformation(0, "");
                }

                if (_myUser == null)
                {
                    _myUser = GetUser();
                }

                if (_myUser == null)
                {
                    return new LogBusinessUserInformation(0, "");
                }

                return new LogBusinessUserInformation(_myUser.ID, _myUser.Name);
            }

            // For an authenticated user, the ID and name are read straight from the program
            // context on each call.
            return new LogBusinessUserInformation(ProgramContext.Current.Authentication.AuthenticatedUser.ID, ProgramContext.Current.Authentication.AuthenticatedUser.Name);
        }

        /// <summary>
        /// LogBusiness
        /// </summary>
        /// <param name="message"></param>
        public void LogBusiness(LogBusinessBaseMessage message)
        {
            return; 
        }

        /// <summary>
        /// LogTechnical
        /// </summary>
        /// <param name="text"></param>
        public void LogTechnical(String text)
        {
            // Line format is "<timestamp> Description: <text>" in the technical file.
            WriteToFile(LogMode.Technical, GetTimeFormated() + " Description: " + text);
        }

        /// <summary>
        /// LogInstaller
        /// </summary>
        /// <param name="text"></param>
        public void LogInstaller(String text)
        {
            // Same line format as LogTechnical, but written to the installer file.
            StringBuilder stringBuilder = new StringBuilder();

            stringBuilder.Append(GetTimeFormated());

            stringBuilder.Append(" Description: ");

            stringBuilder.Append(text);

            WriteToFile(LogMode.Installer, stringBuilder.ToString());
        }

        /// <summary>
        /// LogError
        /// </summary>
        /// <param name="errorText"></param>
        public void LogError(String errorText)
        {
            // Goes to the technical file as "<timestamp> ERROR!!!!!!!! <text>", with no
            // "Description:" label.
            WriteToFile(LogMode.Technical, GetTimeFormated() + " " + ERROR + " " + errorText);
        }

        /// <summary>
        /// LogException
        /// </summary>
        /// <param name="exception"></param>
        public void LogException(Exception exception)
        {
            // exception.ToString() includes the type, message, inner exceptions and stack trace,
            // so one entry can span many lines. A null argument throws before anything is written.
            WriteToFile(LogMode.Technical, GetTimeFormated() + " " + EXCEPTION + " " + exception.ToString());
        }

        /// <summary>
        /// LogCommand
        /// </summary>
        /// <param name="text"></param>
        /// <param name="showTime"></param>
        public void LogCommand(string text, bool showTime)
        {
            // Command mode resolves to the technical file in GetLogFilePath, so these lines are
            // interleaved with technical entries.
            StringBuilder stringBuilder = new StringBuilder();

            if (showTime)
            {
                stringBuilder.Append(GetTimeFormated());

                stringBuilder.Append(" Description: ");
            }
            else
            {
                // Without a timestamp, a leading newline is written instead, so the text starts on
                // a new line with a blank-looking break before it.
                stringBuilder.AppendLine("");
            }

            stringBuilder.Append(text);
            WriteToFile(LogMode.Command, stringBuilder.ToString());
        }

        /// <summary>
        ///  LogSystemSpecs
        /// </summary>
        public void LogSystemSpecs()
        {
            // ComputerInfo from the Visual Basic runtime supplies the OS name, version, platform
            // and total physical memory.
            ComputerInfo ci = new ComputerInfo();

            String logOSText = String.Join(" ", "OS:", ci.OSFullName, ci.OSVersion, ci.OSPlatform);

            LogTechnical(logOSText);

            // Bytes are integer-divided by 2^30 and one is added. For example, 7.9 GiB gives 7 + 1
            // = 8 "GB".
            String logMemoryText = String.Join(" ", new object[] { "Memory:", (ci.TotalPhysicalMemory / 1073741824ul) + 1, "GB" });


            LogTechnical(logMemoryText);

            // This default is logged alone if reading the registry throws a SecurityException.
            String logText = "FW:";
            try
            {
                // Opens the .NET Framework 4 "Full" setup key read-only under HKEY_LOCAL_MACHINE.
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\NET Framework Setup\\NDP\\v4\\Full", false))
                {
                    // String.Join on an object array writes missing values as empty strings, and
                    // the final " " element adds a trailing space.
                    logText = String.Join(" ", new object[]
                    {
                        "FW:",
                        key.GetValue("Release"),
                        key.GetValue("Version"),
                        key.GetValue("TargetVersion"),
                        key.GetValue("InstallPath"),
                        " "
                    });

                    key.Close();
                }
            }
            catch (System.Security.SecurityException) {
            }
        
            LogTechnical(logText);

            // Disk details are logged between the framework line and the version line.
            ReadDiskInfo();

            LogTechnical("ElvoTor-Direct" + " V" + new VersionUtils().GetVersionNumber());
        }

        /// <summary>
        /// ReadDiskInfo
        /// </summary>
        public void ReadDiskInfo()
        {
            // Any failure here, including a WMI error, is swallowed. Lines already logged for
            // earlier disks remain in the file.
            try
            {
                LogTechnical("Read Available Disk Mass Memory Space");

                // The query runs against the default WMI scope and returns every logical disk.
                ManagementObjectSearcher dataSearcher = new ManagementObjectSearcher("SELECT * FROM Win32_LogicalDisk");

                foreach (ManagementObject info in dataSearcher.Get())
                {
                    string MediaType = "";


                    // WMI MediaType is converted to int. A missing value converts to 0 and is
                    // reported as "Unknow"; codes other than 0, 3, 4 and 5 fall to "Other Drive".
                    switch (Convert.ToInt32(info["MediaType"]))
                    {
                        case 0: MediaType = "Unknow"; break;
                        case 3: MediaType = "3=>5 Floppy"; break;
                        case 4: MediaType = "Flash Disk"; break;
                        case 5: MediaType = "CD/DVD"; break;
                        default: MediaType = "Other Drive"; break;
                    }

                    // Logged through LogTechnical, so each disk becomes one timestamped technical
                    // line.
                    String logText = "DEVICE: " + info["DeviceId"] + "*** Disk Information: " + MediaType;

                    LogTechnical(logText);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// LogRemote
        /// </summary>
        /// <param name="text"></param>
        public void LogRemote(String text)
        {
            // Same format as LogTechnical, written to the file with the _Remote.log suffix.
            StringBuilder stringBuilder = new StringBuilder();

            stringBuilder.Append(GetTimeFormated());

            stringBuilder.Append(" Description: ");

            stringBuilder.Append(text);

            WriteToFile(LogMode.Remote, stringBuilder.ToString());
        }

        /// <summary>
        /// LogRemoteError
        /// </summary>
        /// <param name="text"></param>
        public void LogRemoteError(String text)
        {
            // Error variant of LogRemote, using the ERROR marker instead of the "Description:"
            // label.
            WriteToFile(LogMode.Remote, GetTimeFormated() + " " + ERROR + " " + text);
        }

        /// <summary>
        /// LogManageUsers
        /// </summary>
        /// <param name="text"></param>
        public void LogManageUsers(String text)
        {
            // Routed to the technical log with the usual timestamp and label.
            LogTechnical(text);
        }

        /// <summary>
        /// GetLogTechnicalFiles
        /// </summary>
        /// <returns>List<String></returns>
        public List<String> GetLogTechnicalFiles()
        {
            try
            {
                // Returns full paths of files in the logs folder that end with the suffix. Any
                // failure, such as a missing folder, yields an empty list instead of an exception.
                return new List<String>(Directory.GetFiles(ServiceLocator.Current.GetService<ILocationManager>().GetLogsLocation(), "*" + LOG_TECHNICAL));
            }
            catch
            {
                return new List<String>();
            }
        }

        /// <summary>
        /// GetLogBusinessFiles
        /// </summary>
        /// <returns>List<String></returns>
        public List<String> GetLogBusinessFiles()
        {
            try
            {
                // Lists files with the _ElvoTor.log suffix, which GetLogFilePath uses as its
                // default.
                return new List<String>(Directory.GetFiles(ServiceLocator.Current.GetService<ILocationManager>().GetLogsLocation(), "*" + LOG_ELVOTOR));
            }
            catch
            {
                return new List<String>();
            }
        }

        /// <summary>
        /// GetLogCLIQSecAPIFiles
        /// </summary>
        /// <returns>List<String></returns>
        public List<String> GetLogCLIQSecAPIFiles()
        {
            try
            {
                return new List<String>(Directory.GetFiles(ServiceLocator.Current.GetService<ILocationManager>().GetLogsLocation(), "*" + LOG_CLIQSECAPI));
            }
            catch
            {
                return new List<String>();
            }
        }

        /// <summary>
        /// GetInstallerLogFiles
        /// </summary>
        /// <returns></returns>
        public List<String> GetInstallerLogFiles()
        {
            try
            {
                return new List<String>(Directory.GetFiles(ServiceLocator.Current.GetService<ILocationManager>().GetLogsLocation(), "*" + LOG_INSTALLER));
            }
            catch
            {
                return new List<String>();
            }
        }

        /// <summary>
        /// GetLogTechnicalFileDataTime
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns>DateTime</returns>
        public DateTime GetLogTechnicalFileDataTime(string filePath)
        {
            try
            {
                // The eight characters before the last case-insensitive match of the suffix are
                // read as yyyyMMdd. For example, if the suffix starts at index 13, characters 5 to
                // 12 are parsed.
                int index = filePath.LastIndexOf(LOG_TECHNICAL, StringComparison.InvariantCultureIgnoreCase);
                // At least nine characters must precede the suffix, so the path needs something
                // before the eight date digits. Otherwise MaxValue is returned.
                if (index > 8)
                {
                    string dateStr = filePath.Substring(index - 8, 8);

                    string year = dateStr.Substring(0, 4);
                    string month = dateStr.Substring(4, 2);
                    string day = dateStr.Substring(6, 2);

                    return new DateTime(Convert.ToInt32(year), Convert.ToInt32(month), Convert.ToInt32(day));
                }

                return DateTime.MaxValue;
            }
            catch
            {
                // Non-digit text, an invalid date or a null path all end here as
                // DateTime.MaxValue.
                return DateTime.MaxValue;
            }
        }

        /// <summary>
        /// GetLogBusinessFileDataTime
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns>DateTime</returns>
        public DateTime GetLogBusinessFileDataTime(string filePath)
        {
            try
            {
                // Same parsing as GetLogTechnicalFileDataTime, keyed on the _ElvoTor.log suffix.
                int index = filePath.LastIndexOf(LOG_ELVOTOR, StringComparison.InvariantCultureIgnoreCase);
                if (index > 8)
                {
                    string dateStr = filePath.Substring(index - 8, 8);

                    string year = dateStr.Substring(0, 4);
                    string month = dateStr.Substring(4, 2);
                    string day = dateStr.Substring(6, 2);

                    return new DateTime(Convert.ToInt32(year), Convert.ToInt32(month), Convert.ToInt32(day));
                }

                return DateTime.MaxValue;
            }
            catch
            {
                return DateTime.MaxValue;
            }
        }

        /// <summary>
        /// GetLogCLIQSecAPIFileDataTime
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns>DateTime</returns>
        public DateTime GetLogCLIQSecAPIFileDataTime(string filePath)
        {
            try
            {
                // Same parsing, keyed on the _PMComAPI.log suffix.
                int index = filePath.LastIndexOf(LOG_CLIQSECAPI, StringComparison.InvariantCultureIgnoreCase);
                if (index > 8)
                {
                    string dateStr = filePath.Substring(index - 8, 8);

                    string year = dateStr.Substring(0, 4);
                    string month = dateStr.Substring(4, 2);
                    string day = dateStr.Substring(6, 2);

                    return new DateTime(Convert.ToInt32(year), Convert.ToInt32(month), Convert.ToInt32(day));
                }

                return DateTime.MaxValue;
            }
            catch
            {
                return DateTime.MaxValue;
            }
        }
        
        /// <summary>
        /// GetLogInstallerFileDataTime
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public DateTime GetLogInstallerFileDataTime(string filePath)
        {
            try
            {
                // Same parsing, keyed on the _Installer.log suffix.
                int index = filePath.LastIndexOf(LOG_INSTALLER, StringComparison.InvariantCultureIgnoreCase);
                if (index > 8)
                {
                    string dateStr = filePath.Substring(index - 8, 8);

                    string year = dateStr.Substring(0, 4);
                    string month = dateStr.Substring(4, 2);
                    string day = dateStr.Substring(6, 2);

                    return new DateTime(Convert.ToInt32(year), Convert.ToInt32(month), Convert.ToInt32(day));
                }

                return DateTime.MaxValue;
            }
            catch
            {
                return DateTime.MaxValue;
            }
        }

        #region PRIVATES

        /// <summary>
        /// GetLogFileStream
        /// </summary>
        /// <param name="logMode"></param>
        /// <returns></returns>
        private FileStream GetLogFileStream(LogMode logMode)
        {
            string logFile = GetLogFilePath(logMode);

            // The file is opened again for every line. FileShare.Read lets other readers view the
            // log while it is open.
            if (!File.Exists(logFile))
            {
                return new FileStream(logFile, FileMode.Create, FileAccess.ReadWrite, FileShare.Read);
            }
            else
            {
                FileStream fs = new FileStream(logFile, FileMode.Open, FileAccess.ReadWrite);

                // Moves to the end so that the write appends rather than overwriting. Seek returns
                // the new position, which must equal the length.
                if (fs.Seek(0, SeekOrigin.End) != fs.Length)
                    throw new InvalidOperationException();

                return fs;
            }
        }

        /// <summary>
        /// ReleaseLogFileStream
        /// </summary>
        /// <param name="fileStream"></param>
        private void ReleaseLogFileStream(FileStream fileStream)
        {
            // The stream is null when GetLogFileStream threw before returning one.
            if (fileStream == null) return;

            fileStream.Dispose();
        }

        /// <summary>
        /// GetLogFilePath
        /// </summary>
        /// <param name="logMode"></param>
        /// <returns></returns>
        private string GetLogFilePath(LogMode logMode)
        {
            // Local time, so a new file starts at local midnight. The date is read here and again
            // in GetTimeFormated, so an entry near midnight can carry a timestamp from the other
            // day.
            DateTime now = DateTime.Now;

            // Any mode not matched below, such as a business mode, keeps the _ElvoTor.log suffix.
            String logFileExtension = LOG_ELVOTOR;

            // Technical
            if (logMode == LogMode.Technical)
            {
                logFileExtension = LOG_TECHNICAL;
            }

            // Command
            if (logMode == LogMode.Command)
            {
                logFileExtension = LOG_TECHNICAL;
            }

            // Installer
            if (logMode == LogMode.Installer)
            {
                logFileExtension = LOG_INSTALLER;
            }

            // Remote
            if (logMode == LogMode.Remote)
            {
                logFileExtension = LOG_REMOTE;
            }

            // The year is padded to four digits and the month and day to two. Month 3, day 7 gives
            // "...0307" followed by the suffix.
            string logFileName = String.Format("{0:0000}{1:00}{2:00}", now.Year, now.Month, now.Day) + logFileExtension;

            return Path.Combine(ServiceLocator.Current.GetService<ILocationManager>().GetLogsLocation(), logFileName);
        }

        /// <summary>
        /// WriteToFile
        /// </summary>
        /// <param name="logMode"></param>
        /// <param name="text"></param>
        private void WriteToFile(LogMode logMode, String text)
        {
            // The lock is held for the whole open-write-close cycle.
            lock (_lockObject)
            {
                FileStream fileStream = null;

                try
                {
                    fileStream = GetLogFileStream(logMode);

                    // Encoding.UTF8.GetBytes writes no byte-order mark, and each entry ends with
                    // the platform newline.
                    byte[] bytes = Encoding.UTF8.GetBytes(text + Environment.NewLine);

                    fileStream.Write(bytes, 0, bytes.Length);
                }
                finally
                {
                    // The stream is always disposed, but I/O exceptions still propagate to the Log
                    // caller because there is no catch.
                    ReleaseLogFileStream(fileStream);
                }
            }
        }

        /// <summary>
        /// GetTimeFormated
        /// </summary>
        /// <returns></returns>
        private string GetTimeFormated()
        {
            DateTime now = DateTime.Now;

            // Fields are not zero-padded. For 9:05:07.042 the time part is "9:5:7.42", so
            // timestamps do not sort correctly as text.
            return String.Format("{0}-{1}-{2}_{3}:{4}:{5}.{6}", new object[]
            {
                now.Year,
                now.Month,
                now.Day,
                now.Hour,
                now.Minute,
                now.Second,
                now.Millisecond
            });
        }

        /// <summary>
        /// GetUser
        /// </summary>
        /// <returns></returns>
        private User GetUser()
        {
            try
            {
                // Any failure, including a missing service or no authenticated user, returns null.
                return ServiceLocator.Current.GetService<IUsersTransceiver>().GetUserByID(ProgramContext.Current.Authentication.AuthenticatedUser.IDSystem, ProgramContext.Current.Authentication.AuthenticatedUser.ID);
            }
            catch
            {
                return null;
            }
        }

        #endregion

        #endregion


    }
}
