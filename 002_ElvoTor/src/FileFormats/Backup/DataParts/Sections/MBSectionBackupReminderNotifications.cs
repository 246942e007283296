/*
 * Wraps a system's backup reminder notifications as the BackupReminderNotifications XML section.
 * GetData reads them from the transceiver and adds one MBSectionBackupReminderNotification per
 * entity. The save methods pass each entry, in list order, to its own SaveData or SaveDemoData
 * with the caller's system id.
 */
using ElvoTor.DataModel;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace ElvoTor.FileFormats.Backup.DataParts.Sections
{
    [XmlRoot("BackupReminderNotifications")]
    public class MBSectionBackupReminderNotifications : Base.MBDataPart
    {
        /// <summary>
        /// Each list item serializes as a repeated BackupReminderNotification element directly
        /// under the section root.
        /// </summary>
        [XmlElement("BackupReminderNotification")]
        public List<MBSectionBackupReminderNotification> BackupReminderNotifications { get; set; }

        /*
         * Constructor
         */
        public MBSectionBackupReminderNotifications()
        {
            // The list starts empty rather than null, so the loops below run zero times when a
            // file holds no entries.
            this.BackupReminderNotifications = new List<MBSectionBackupReminderNotification>();
        }

        /*
         * Method
         */
        public void GetData(MBContext context, int idSystem)
        {
            // Results are appended to the existing list rather than replacing it.
            var entities = BackupReminderNotificationsTransceiver.GetBackupReminderNotificationsBySystem(idSystem);
            for (int i = 0; i < entities.Count; i++)
            {
                var entity = entities[i];
                var dataPart = new MBSectionBackupReminderNotification();
                dataPart.GetData(context, entity);

                this.BackupReminderNotifications.Add(dataPart);
            }
        }

        /*
         * Method
         */
        public void SaveData(MBContext context, int idSystem)
        {
            for (int i = 0; i < this.BackupReminderNotifications.Count; i++)
            {
                this.BackupReminderNotifications[i].SaveData(context, idSystem);
            }
        }

        /*
         * Method
         */
        public void SaveDemoData(MBContext context, int idSystem)
        {
            // The demo service is marked as loaded before the loop, even when there is nothing to
            // insert.
            BackupReminderNotificationsService.DataLoaded = true;
            for (int i = 0; i < this.BackupReminderNotifications.Count; i++)
            {
                this.BackupReminderNotifications[i].SaveDemoData(context, idSystem);
            }
        }
    }
}
