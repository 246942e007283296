/*
 * Notification entity that holds when a backup reminder falls due and its notification status.
 * Each setter stores the value and calls Changed only when it differs from the current one.
 */
using ElvoTor.DataModel.Base;
using ElvoTor.Types.Notifications;
using System;

namespace ElvoTor.DataModel
{
    /// <summary>
    /// Reminder to make a backup, presented from ReminderDateTime on.
    /// </summary>
    public class BackupReminderNotification : SystemIndexedEntity<int>
    {
        private DateTime _reminderDateTime;
        private NotificationStatus _status;

        public BackupReminderNotification() : base()
        {
        }

        public DateTime ReminderDateTime
        {
            get { return _reminderDateTime; }
            set
            {
                // DateTime equality compares ticks only, so a value that differs only in Kind is
                // not stored and calls no Changed.
                if (_reminderDateTime == value)
                    return;
                _reminderDateTime = value;
                Changed(nameof(ReminderDateTime));
            }
        }

        public NotificationStatus Status
        {
            get { return _status; }
            set
            {
                if (_status == value)
                    return;
                _status = value;
                Changed(nameof(Status));
            }
        }
    }
}
