/*
 * Converts overdue notifications for visitors and for employees between the data model and a flat
 * backup form, using two parallel classes with identical mappings. The backup field ID holds the
 * model's IDNotification, and IDPerson holds the model's ID. The save methods reverse that swap.
 * Status is stored as a byte cast from NotificationStatus. Each save method builds a new model
 * under the caller's system id and sends it to the transceiver or to the demo service.
 */
using ElvoTor.DataModel;
using ElvoTor.Types.Notifications;

namespace ElvoTor.FileFormats.Backup.DataParts.Sections
{
    public class MBSectionOverdueVisitorNotification : Base.MBDataPart
    {
        public int IDSystem { get; set; }

        public int ID { get; set; }

        public int IDPerson { get; set; }

        public byte Status { get; set; }

        /*
         * Constructor
         */
        public MBSectionOverdueVisitorNotification()
        {
            this.IDSystem = 0;
            this.ID = 0;
            this.IDPerson = 0;
            this.Status = 0;
        }

        /*
         * Method
         */
        public void GetData(MBContext context, OverdueVisitorNotification notification)
        {
            this.IDSystem = notification.IDSystem;
            // The names cross over: the backup's ID takes the notification id and IDPerson takes
            // the model's ID, so both save methods must swap them back in the same way.
            this.ID = notification.IDNotification;
            this.IDPerson = notification.ID;
            // Only the low 8 bits of the enum value survive this cast.
            this.Status = (byte)notification.Status;
        }

        /*
         * Method
         */
        public void SaveData(MBContext context, int idSystem)
        {
            var dataModel = new OverdueVisitorNotification();
            dataModel.IDSystem = idSystem;
            dataModel.IDNotification = this.ID;
            // Reverses the crossed mapping from GetData; if either side changes, the other must
            // change too, or restored notifications get their ids swapped.
            dataModel.ID = this.IDPerson;
            // The cast does not validate the byte, so undefined status values are accepted as they
            // are.
            dataModel.Status = (NotificationStatus)this.Status;
            OverdueVisitorNotificationsTransceiver.CreateOverdueVisitorNotification(dataModel);
        }

        /*
         * Method
         */
        public void SaveDemoData(MBContext context, int idSystem)
        {
            var dataModel = new OverdueVisitorNotification();
            dataModel.IDSystem = idSystem;
            dataModel.IDNotification = this.ID;
            dataModel.ID = this.IDPerson;
            dataModel.Status = (NotificationStatus)this.Status;
            // Same model as SaveData, inserted through the demo service instead of the
            // transceiver.
            OverdueVisitorsNotificationsService.CreateOverdueVisitorNotification(dataModel);
        }
    }

    /// <summary>
    /// Same layout and id swap as the visitor class, but for employee notifications; a change to
    /// one mapping should be mirrored in the other.
    /// </summary>
    public class MBSectionOverdueEmployeeNotification : Base.MBDataPart
    {
        public int IDSystem { get; set; }

        public int ID { get; set; }

        public int IDPerson { get; set; }

        public byte Status { get; set; }

        /*
         * Constructor
         */
        public MBSectionOverdueEmployeeNotification()
        {
            this.IDSystem = 0;
            this.ID = 0;
            this.IDPerson = 0;
            this.Status = 0;
        }

        /*
         * Method
         */
        public void GetData(MBContext context, OverdueEmployeeNotification notification)
        {
            this.IDSystem = notification.IDSystem;
            this.ID = notification.IDNotification;
            // As in the visitor class, the model's ID is stored in IDPerson and IDNotification is
            // stored in ID.
            this.IDPerson = notification.ID;
            this.Status = (byte)notification.Status;
        }

        /*
         * Method
         */
        public void SaveData(MBContext context, int idSystem)
        {
            var dataModel = new OverdueEmployeeNotification();
            dataModel.IDSystem = idSystem;
            dataModel.IDNotification = this.ID;
            // Undoes the swap from GetData before the model is created.
            dataModel.ID = this.IDPerson;
            dataModel.Status = (NotificationStatus)this.Status;
            OverdueEmployeeNotificationsTransceiver.CreateOverdueEmployeeNotification(dataModel);
        }

        /*
         * Method
         */
        public void SaveDemoData(MBContext context, int idSystem)
        {
            var dataModel = new OverdueEmployeeNotification();
            dataModel.IDSystem = idSystem;
            dataModel.IDNotification = this.ID;
            dataModel.ID = this.IDPerson;
            dataModel.Status = (NotificationStatus)this.Status;
            // Demo-service counterpart of SaveData, with the same field mapping.
            OverdueEmployeesNotificationsService.CreateOverdueEmployeeNotification(dataModel);
        }
    }
}
