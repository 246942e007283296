/*
 * Converts one backup reminder notification between the data model and a flat backup form. The
 * reminder time is stored as invariant-culture text in a fixed pattern, and the status enum is
 * stored as a byte. GetData fills the fields from a model object. SaveData and SaveDemoData build
 * a new model with the caller's system id, parse the time, cast the status back, and pass the
 * model to the transceiver or to the demo service.
 */
using ElvoTor.DataModel;
using ElvoTor.DataModel.Lists.AuditTrailList;
using ElvoTor.Types.Notifications;
using System;
using System.Globalization;

namespace ElvoTor.FileFormats.Backup.DataParts.Sections
{
    public class MBSectionBackupReminderNotification : Base.MBDataPart
    {
        public int IDSystem { get; set; }

        public int ID { get; set; }

        public string ReminderDateTime { get; set; }

        public byte Status { get; set; }

        /*
         * Constructor
         */
        public MBSectionBackupReminderNotification()
        {
            this.IDSystem = 0;
            this.ID = 0;
            this.ReminderDateTime = "";
            this.Status = 0;
        }

        /*
         * Method
         */
        public void GetData(MBContext context, BackupReminderNotification notification)
        {
            this.IDSystem = notification.IDSystem;
            this.ID = notification.ID;
            this.ReminderDateTime = notification.ReminderDateTime.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            // The byte cast keeps only the low 8 bits of the enum value, so the round trip is
            // exact only for status values 0 to 255.
            this.Status = (byte)notification.Status;
        }

        /*
         * Method
         */
        public void SaveData(MBContext context, int idSystem)
        {
            var dataModel = new BackupReminderNotification();
            dataModel.IDSystem = idSystem;
            dataModel.ID = this.ID;
            // The pattern must match the one used in GetData; text in any other form, or the empty
            // default, makes ParseExact throw.
            dataModel.ReminderDateTime = System.DateTime.ParseExact(this.ReminderDateTime, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            // An enum cast performs no range check, so any byte value is accepted even if
            // NotificationStatus defines no member for it.
            dataModel.Status = (NotificationStatus)this.Status;
            BackupReminderNotificationsTransceiver.CreateBackupReminderNotification(dataModel);
        }

        /*
         * Method
         */
        public void SaveDemoData(MBContext context, int idSystem)
        {
            var dataModel = new BackupReminderNotification();
            dataModel.IDSystem = idSystem;
            dataModel.ID = this.ID;
            dataModel.ReminderDateTime = System.DateTime.ParseExact(this.ReminderDateTime, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            dataModel.Status = (NotificationStatus)this.Status;
            // Identical mapping to SaveData; only the destination differs, which here is the demo
            // service.
            BackupReminderNotificationsService.CreateBackupReminderNotification(dataModel);
        }
    }
}
