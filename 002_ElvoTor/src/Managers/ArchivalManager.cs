/*
 * Deletes old log files according to the retention settings. Start runs a check at once on the
 * calling thread and then starts a timer that repeats it every hour. Each check reads the
 * settings, gathers the technical, business, CLIQ sec API and installer log files from the log
 * manager, and deletes those whose date falls before the retention cutoff. The timer handler logs
 * any exception, so a failed check never reaches the timer thread. Stop only pauses the timer, and
 * Dispose releases it.
 */
namespace ElvoTor.Managers
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Timers;
    using ElvoTor.DataModel.SubModel.Configuration;
    using ElvoTor.Managers.Base;
    using ElvoTor.Managers.Logs;
    using ElvoTor.Managers.Logs.Interfaces;
    using ElvoTor.Services.Interfaces;
    using ElvoTor.Utils.DependencyInjection;

    /// <summary>
    /// Deletes, once started and then every hour, the log files older than the days the
    /// retention settings keep them, where the settings ask for it.
    /// </summary>
    public class ArchivalManager : ManagerBase, IArchivalManager
    {
        #region Constants
        /// <summary>
        /// The interval is in milliseconds: 3,600,000 ms is one hour.
        /// </summary>
        private const double _ARCHIVAL_CHECK_INTERVAL = 3600000;
        #endregion

        #region Fields
        /// <summary>
        /// A System.Timers.Timer raises Elapsed on a thread pool thread, so timed checks run away
        /// from the thread that called Start.
        /// </summary>
        private readonly Timer _archivalCheckTimer;
        #endregion

        #region Constructors
        public ArchivalManager()
        {
            _archivalCheckTimer = new Timer(_ARCHIVAL_CHECK_INTERVAL);
            _archivalCheckTimer.Elapsed += ArchivalCheckTimer_Elapsed;
        }

        public override void Dispose()
        {
            _archivalCheckTimer.Dispose();
        }
        #endregion

        #region Public methods
        public void Start()
        {
            // The handler is called directly, with null event args, so the first cleanup happens
            // now rather than an hour after Start.
            ArchivalCheckTimer_Elapsed(this, null);
            _archivalCheckTimer.Start();
        }

        public void Stop()
        {
            _archivalCheckTimer.Stop();
        }

        /// <summary>
        /// Deletes the log files dated before the days the retention settings keep them.
        /// </summary>
        public void DeleteOldLogFiles()
        {
            // The settings are read on every check, so changes to the retention options take
            // effect at the next run without a restart.
            ConfigurationRetentionSettings retention = ServiceLocator.Current.GetService<IConfigurationService>().Configuration.Retention;
            if (!retention.AutomaticallyDeleteLogFiles)
            {
                return;
            }

            // The cast requires the registered ILogManager to be a LogManager, because the file
            // lists and date readers exist only on that class; any other implementation makes the
            // cast throw.
            LogManager logManager = (LogManager)ServiceLocator.Current.GetService<ILogManager>();
            // The cutoff is midnight today minus the retention days. With 30 days, a file dated 31
            // days ago is deleted, while one dated exactly at midnight 30 days ago is kept,
            // because the test below is a strict less-than.
            DateTime oldestKept = DateTime.Today.AddDays(-retention.DaysToDeleteLogFiles);
            var logFiles = new List<KeyValuePair<string, Func<string, DateTime>>>();
            // Each file is paired with the function that reads the date for its kind of log, so a
            // single loop can handle all four kinds.
            logManager.GetLogTechnicalFiles().ForEach(file => logFiles.Add(new KeyValuePair<string, Func<string, DateTime>>(file, logManager.GetLogTechnicalFileDataTime)));
            logManager.GetLogBusinessFiles().ForEach(file => logFiles.Add(new KeyValuePair<string, Func<string, DateTime>>(file, logManager.GetLogBusinessFileDataTime)));
            logManager.GetLogCLIQSecAPIFiles().ForEach(file => logFiles.Add(new KeyValuePair<string, Func<string, DateTime>>(file, logManager.GetLogCLIQSecAPIFileDataTime)));
            logManager.GetInstallerLogFiles().ForEach(file => logFiles.Add(new KeyValuePair<string, Func<string, DateTime>>(file, logManager.GetLogInstallerFileDataTime)));

            foreach (KeyValuePair<string, Func<string, DateTime>> logFile in logFiles)
            {
                // When File.Delete throws, the loop stops, and the remaining old files wait for
                // the next check.
                if (logFile.Value(logFile.Key) < oldestKept)
                {
                    File.Delete(logFile.Key);
                }
            }
        }
        #endregion

        #region Private methods
        private void ArchivalCheckTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Both the timer and Start come through here, so an error in a check is logged instead
            // of escaping.
            try
            {
                DeleteOldLogFiles();
            }
            catch (Exception exception)
            {
                ServiceLocator.Current.GetService<ILogManager>().LogException(exception);
            }
        }
        #endregion
    }
}
