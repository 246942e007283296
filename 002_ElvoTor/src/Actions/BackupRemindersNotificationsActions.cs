/*
 * Generates backup reminder notifications for every system once the most recent configured weekly
 * reminder time has passed since the last run. CheckForBackupReminders is the entry point. It
 * returns early while a previous call is still running or when reminders are switched off in
 * configuration. Otherwise it asks GetBackupRemindersEndDate for the latest configured reminder
 * moment and compares it with the stored last-generated time. When that moment is newer,
 * CreateRemindersForSystems creates or resets one notification per system, and the moment is
 * written back to configuration so it is not generated again.
 */
namespace ElvoTor.Actions
{
    using ElvoTor.DataModel;
    using ElvoTor.Messages.Notifications;
    using ElvoTor.Services.Interfaces;
    using ElvoTor.Utils.DependencyInjection;
    using System;
    using System.Collections.ObjectModel;

    public class BackupRemindersNotificationsActions : Base.ActionsBase, Interfaces.IBackupRemindersNotificationsActions
	{
        private IBackupReminderNotificationsService _backupRemindersNotificationsService;
        /// <summary>
        /// Resolved from the service locator on first access and cached in the backing field; the
        /// configuration service below follows the same pattern.
        /// </summary>
        private IBackupReminderNotificationsService BackupRemindersNotificationsService => this._backupRemindersNotificationsService ?? (this._backupRemindersNotificationsService = ServiceLocator.Current.GetService<IBackupReminderNotificationsService>());
        private IConfigurationService _configurationService;
        private IConfigurationService ConfigurationService => this._configurationService ?? (this._configurationService = ServiceLocator.Current.GetService<IConfigurationService>());

        /// <summary>
        /// Set for the duration of a check so that a call arriving while one is in progress returns
        /// at once instead of generating reminders twice.
        /// </summary>
        private bool _checkForNotificationsInProgress;

        public void CheckForBackupReminders()
        {
            if (this._checkForNotificationsInProgress)
                return;

            // With notifications for backup reminders disabled, nothing is computed and the
            // last-generated time is left untouched.
            if (!this.ConfigurationService.Configuration.Notifications.NotifyBackupReminders)
                return;

            try
            {
                this._checkForNotificationsInProgress = true;

                LogManager.LogTechnical("Checking for backup reminders existing...");
                //determine date and time of last day reminders might occur as the datetime last occured in week of days configured
                DateTime remindersEndDate = GetBackupRemindersEndDate();

                //no reminders exist
                if (remindersEndDate == DateTime.MinValue)
                    return;

                // Reminders are generated only when the latest reminder moment is newer than the
                // one recorded last time, so repeated calls within the same reminder period do
                // nothing.
                if (this.ConfigurationService.Configuration.Notifications.LastBackupRemindersGeneratedDateTime < remindersEndDate)
                {
                    // Creating or updating reminders and saving the new last-generated time happen
                    // inside the same transaction scope, which is completed before it is disposed.
                    using (var scope = DatabaseManager.GenerateAsyncTransactionScope())
                    {
                        LogManager.LogTechnical("Generating backup reminders for systems...");
                        // Failures inside this call are logged and not rethrown, so execution
                        // continues to the configuration update and scope completion below.
                        this.CreateRemindersForSystems(remindersEndDate);

                        LogManager.LogTechnical("Updating last backup reminders generated date and time...");
                        LogManager.LogTechnical("Updating configuration...");
                        // Storing the end date rather than the current time makes the next check
                        // wait for the next configured reminder moment.
                        this.ConfigurationService.Configuration.Notifications.LastBackupRemindersGeneratedDateTime = remindersEndDate;
                        this.ConfigurationService.UpdateConfiguration(this.ConfigurationService.Configuration);
                        scope?.Complete();
                        return;
                    }
                }
            }
            finally
            {
                // Runs on every exit path, including the early returns and exceptions, so the
                // in-progress flag cannot stay set.
                this._checkForNotificationsInProgress = false;
            }
        }

        /// <summary>
        /// Returns the most recent past moment at which a reminder day began, or DateTime.MinValue
        /// when there is none. For example, on Wednesday at 10:00, if Wednesday starts at 14:00,
        /// Tuesday is disabled and Monday starts at 09:00, the result is Monday at 09:00.
        /// </summary>
        private DateTime GetBackupRemindersEndDate()
        {
            DateTime now = DateTime.Now;

            DayOfWeek day = DateTime.Now.DayOfWeek;
            if (this.IsBackupReminderDayEnabled(day))
            {
                // An enabled day with no start time makes the whole lookup return MinValue rather
                // than skipping to an earlier day.
                DateTime? until = this.GetBackupReminderDayBeginningTime(day);
                if (until == null)
                    return DateTime.MinValue;

                // Only the time of day is taken from the configured value; the date comes from the
                // current day.
                until = new DateTime(now.Year, now.Month, now.Day, until.Value.Hour, until.Value.Minute, until.Value.Second);

                //return until if it occurred today
                if (until <= DateTime.Now)
                    return until.Value;
            }

            //otherwise start with the yesterday
            DayOfWeek lastBackupReminderDayEnabled = day;
            // Today is handled above, so the search starts one day back and walks backwards.
            lastBackupReminderDayEnabled = GetPreviousBackupReminderDay(lastBackupReminderDayEnabled);


            // Number of days between today and the day being examined, used to shift that day's
            // time back to its actual date.
            int daysCounter = 1;

            // The walk stops after six earlier days, when it wraps round to today. If today is the
            // only enabled day and its start time has not yet arrived, the method returns
            // MinValue.
            while (lastBackupReminderDayEnabled != day)
            {
                if (this.IsBackupReminderDayEnabled(lastBackupReminderDayEnabled))
                {
                    DateTime? until = this.GetBackupReminderDayBeginningTime(lastBackupReminderDayEnabled);
                    if (until == null)
                        return DateTime.MinValue;

                    until = new DateTime(now.Year, now.Month, now.Day, until.Value.Hour, until.Value.Minute, until.Value.Second);
                    // Subtracting whole days moves today's date with the configured time back to
                    // the enabled day; with daysCounter 2 on a Wednesday this gives Monday.
                    until = until.Value.Subtract(new TimeSpan(daysCounter, 0, 0, 0));
                    return until.Value;
                }
                lastBackupReminderDayEnabled = GetPreviousBackupReminderDay(lastBackupReminderDayEnabled);
                daysCounter++;
            }

            //if we have reached this case, no days configured
            return DateTime.MinValue;
        }

        /// <summary>
        /// Maps each DayOfWeek to the Enabled flag of the matching per-day entry in the backup
        /// reminder configuration.
        /// </summary>
        private bool IsBackupReminderDayEnabled(DayOfWeek day)
        {
            switch (day)
            {
                case DayOfWeek.Monday:
                    return this.ConfigurationService.Configuration.BackupReminders.Monday.Enabled;
                case DayOfWeek.Tuesday:
                    return this.ConfigurationService.Configuration.BackupReminders.Tuesday.Enabled;
                case DayOfWeek.Wednesday:
                    return this.ConfigurationService.Configuration.BackupReminders.Wednesday.Enabled;
                case DayOfWeek.Thursday:
                    return this.ConfigurationService.Configuration.BackupReminders.Thursday.Enabled;
                case DayOfWeek.Friday:
                    return this.ConfigurationService.Configuration.BackupReminders.Friday.Enabled;
                case DayOfWeek.Saturday:
                    return this.ConfigurationService.Configuration.BackupReminders.Saturday.Enabled;
                case DayOfWeek.Sunday:
                    return this.ConfigurationService.Configuration.BackupReminders.Sunday.Enabled;
                default:
                    return false;
            }
        }
        /// <summary>
        /// Maps each DayOfWeek to the FromTime of the matching per-day entry; null means no time is
        /// configured for that day.
        /// </summary>
        private DateTime? GetBackupReminderDayBeginningTime(DayOfWeek day)
        {
            switch (day)
            {
                case DayOfWeek.Monday:
                    return this.ConfigurationService.Configuration.BackupReminders.Monday.FromTime;
                case DayOfWeek.Tuesday:
                    return this.ConfigurationService.Configuration.BackupReminders.Tuesday.FromTime;
                case DayOfWeek.Wednesday:
                    return this.ConfigurationService.Configuration.BackupReminders.Wednesday.FromTime;
                case DayOfWeek.Thursday:
                    return this.ConfigurationService.Configuration.BackupReminders.Thursday.FromTime;
                case DayOfWeek.Friday:
                    return this.ConfigurationService.Configuration.BackupReminders.Friday.FromTime;
                case DayOfWeek.Saturday:
                    return this.ConfigurationService.Configuration.BackupReminders.Saturday.FromTime;
                case DayOfWeek.Sunday:
                    return this.ConfigurationService.Configuration.BackupReminders.Sunday.FromTime;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Returns the day before the given one, wrapping from Monday to Sunday, so the backward
        /// walk cycles through the week.
        /// </summary>
        private DayOfWeek GetPreviousBackupReminderDay(DayOfWeek day)
        {
            switch (day)
            {
                case DayOfWeek.Monday:
                    return DayOfWeek.Sunday;
                case DayOfWeek.Tuesday:
                    return DayOfWeek.Monday;
                case DayOfWeek.Wednesday:
                    return DayOfWeek.Tuesday;
                case DayOfWeek.Thursday:
                    return DayOfWeek.Wednesday;
                case DayOfWeek.Friday:
                    return DayOfWeek.Thursday;
                case DayOfWeek.Saturday:
                    return DayOfWeek.Friday;
                case DayOfWeek.Sunday:
                    return DayOfWeek.Saturday;
                default:
                    return day;
            }
        }

        private void CreateRemindersForSystems(DateTime remindersEndDateTime)
        {
            try
            {
                LogManager.LogTechnical("Generating backup reminders...");
                // Reminders are keyed by system ID, one notification per system returned here.
                ObservableCollection<SystemData> systems = ServiceLocator.Current.GetService<ISystemsService>().GetSystems();

                int systemsCount = systems.Count;
                bool newNotifications = false;
                bool updatedNotifications = false;

                for (int i = 0; i < systemsCount; i++)
                {
                    SystemData system = systems[i];
                    // Looked up with the system's ID, so an existing reminder for this system is
                    // reused rather than duplicated.
                    BackupReminderNotification existingBackupReminder = this.BackupRemindersNotificationsService.GetBackupReminderNotificationByID(system.ID);

                    if (existingBackupReminder == null)
                    {
                        //create new notification
                        existingBackupReminder = new BackupReminderNotification();
                        existingBackupReminder.IDSystem = system.ID;

                        existingBackupReminder.Status = Types.Notifications.NotificationStatus.New;
                        // The reminder date is set only when the notification is created; an
                        // existing notification keeps its earlier ReminderDateTime and only has
                        // its status reset below.
                        existingBackupReminder.ReminderDateTime = remindersEndDateTime;
                        BackupReminderNotification createdNotification = this.BackupRemindersNotificationsService.CreateBackupReminderNotification(existingBackupReminder);
                        newNotifications = true;
                    }
                    else
                    {
                        //update status to new
                        existingBackupReminder.Status = Types.Notifications.NotificationStatus.New;
                        // Setting the status back to New makes a previously handled reminder show
                        // up again for the new period.
                        this.BackupRemindersNotificationsService.UpdateBackupReminderNotification(existingBackupReminder);
                        updatedNotifications = true;
                    }
                }

                // One message is sent for the whole run rather than one per system; it is sent
                // whenever at least one system was processed.
                if (newNotifications || updatedNotifications)
                {
                    MessageManager.Process(new BackupReminderNewNotificationsMessage());
                }

                LogManager.LogTechnical("Backup reminders generation processes completed.");
            }
            catch (Exception ex)
            {
                // Exceptions are logged here and not passed to the caller, so a failed generation
                // does not stop the caller from recording the new last-generated time.
                LogManager.LogException(ex);
                LogManager.LogError("Failed to generate backup reminders due to an unhandled error.");
            }
        }
	}
}
