/*
 * Carries one overdue-key notification as XML-serializable fields. GetData flattens the model's
 * composite ID into KeyType and IDKey and stores its status as a byte. SaveData and SaveDemoData
 * rebuild the notification from these fields and pass it to OverdueKeyNotificationsTransceiver or
 * OverdueKeyNotificationsService respectively.
 */
using System.Xml.Serialization;
using ElvoTor.FileFormats.Backup.DataParts.Base;
using ElvoTor.Types.Notifications;

namespace ElvoTor.FileFormats.Backup.DataParts.Sections
{
	public class MBSectionOverdueKeyNotification : MBDataPart
	{
		public MBSectionOverdueKeyNotification() : base()
		{
			IDSystem = 0;
			ID = 0;
			KeyType = (byte)0;
			IDKey = 0;
			Status = (byte)0;
		}

		public int IDSystem { get; set; }

		public int ID { get; set; }

		public byte KeyType { get; set; }

		public int IDKey { get; set; }

		public byte Status { get; set; }

		public void GetData(MBContext context, ElvoTor.DataModel.OverdueKeyNotification notification)
		{
			// Assign values
			IDSystem = notification.IDSystem;
			// The backup's ID is the model's IDNotification, while the model's own ID holds the
			// key type and key id pair.
			ID = notification.IDNotification;
			IDKey = notification.ID.IDKey;
			KeyType = (byte)notification.ID.KeyType;
			Status = (byte)notification.Status;
		}

		public void SaveData(MBContext context, int idSystem)
		{
			// The constructor takes the key type and key id, recreating the composite ID that
			// GetData split apart.
			ElvoTor.DataModel.OverdueKeyNotification notification = new ElvoTor.DataModel.OverdueKeyNotification((NotificationKeyType)KeyType, IDKey);
			notification.IDSystem = idSystem;
			notification.IDNotification = ID;
			// Status goes back through a byte cast, mirroring GetData.
			notification.Status = (NotificationStatus)Status;

			// Save notification
			OverdueKeyNotificationsTransceiver.CreateOverdueKeyNotification(notification);
		}

		public void SaveDemoData(MBContext context, int idSystem)
		{
			ElvoTor.DataModel.OverdueKeyNotification notification = new ElvoTor.DataModel.OverdueKeyNotification((NotificationKeyType)KeyType, IDKey);
			notification.IDSystem = idSystem;
			notification.IDNotification = ID;
			notification.Status = (NotificationStatus)Status;

			// Save notification
			OverdueKeyNotificationsService.CreateOverdueKeyNotification(notification);
		}
	}
}
