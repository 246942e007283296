using ElvoTor.CLIQ.CLIQObjects;
using ElvoTor.DataModel;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Transceivers.DatabaseTransceivers;
using ElvoTor.Transceivers.Interfaces;
using System.Collections.Generic;
using System.Linq;

namespace ElvoTor.Transceivers.Demo
{
    // @cond HIDDEN_SYMBOLS

    /// <summary>
    /// Transceiver responsible for receiving data from the database for the BackupReminderNotification class in demo mode.
    /// </summary>
    public class BackupReminderNotificationsDemoTransceiver : BackupReminderNotificationsTransceiver, IBackupReminderNotificationsTransceiver
    {
        /// <summary>
        /// Notifications are only kept in memory. The list is never read here, and the same
        /// instance can be added more than once.
        /// </summary>
        private List<BackupReminderNotification> mBackupReminderNotifications = new List<BackupReminderNotification>();

        public BackupReminderNotificationsDemoTransceiver() : base()
        {

        }

        /// <summary>
        /// The notification is stored as given, with no ID assigned, and the same reference is
        /// returned.
        /// </summary>
        public BackupReminderNotification CreateBackupReminderNotification(BackupReminderNotification notification)
        {
            mBackupReminderNotifications.Add(notification);
            return notification;
        }
    }

    // @endcond

}
