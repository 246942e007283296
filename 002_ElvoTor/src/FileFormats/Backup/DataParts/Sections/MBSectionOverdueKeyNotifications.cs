/*
 * Maps the XML root "OverdueKeyNotifications" to a list of entries, each written as an
 * "OverdueKeyNotification" element. GetData loads one system's notifications through
 * OverdueKeyNotificationsTransceiver and converts each into an entry. SaveData and SaveDemoData
 * restore every entry under the caller's system id, in list order.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using ElvoTor.FileFormats.Backup.DataParts.Base;
using System.Data;
using System.Data.SqlClient;
using ElvoTor.DataModel;

namespace ElvoTor.FileFormats.Backup.DataParts.Sections
{
	[XmlRoot("OverdueKeyNotifications")]
	public class MBSectionOverdueKeyNotifications : MBDataPart
	{
		public MBSectionOverdueKeyNotifications() : base()
		{
			OverdueKeyNotifications = new List<MBSectionOverdueKeyNotification>();
		}

		[XmlElement("OverdueKeyNotification")]
		public List<MBSectionOverdueKeyNotification> OverdueKeyNotifications { get; set; }

		/// <summary>
		/// Appends to the list without clearing it, so calling it twice on one instance repeats
		/// each notification.
		/// </summary>
		public void GetData(MBContext context, int idSystem)
		{
			// Get overdue key notifications
			ObservableCollection<ElvoTor.DataModel.OverdueKeyNotification> overdueKeysNotifications = OverdueKeyNotificationsTransceiver.GetOverdueKeysNotificationsBySystem(idSystem);

			var count = overdueKeysNotifications.Count;
			for (var i = 0; i < count; i++)
			{
				ElvoTor.DataModel.OverdueKeyNotification notification = overdueKeysNotifications[i];
				MBSectionOverdueKeyNotification section = new MBSectionOverdueKeyNotification();
				section.GetData(context, notification);
				OverdueKeyNotifications.Add(section);
			}
		}

		public void SaveData(MBContext context, int idSystem)
		{
			// An exception from one entry ends the loop, leaving the entries after it unsaved.
			for (var i = 0; i < OverdueKeyNotifications.Count; i++)
			{
				OverdueKeyNotifications[i].SaveData(context, idSystem);
			}
		}

		public void SaveDemoData(MBContext context, int idSystem)
		{
			// DataLoaded is set on the service before the loop, so it is true even when the list
			// is empty.
			OverdueKeyNotificationsService.DataLoaded = true;
			for (var i = 0; i < OverdueKeyNotifications.Count; i++)
			{
				OverdueKeyNotifications[i].SaveDemoData(context, idSystem);
			}
		}
	}
}
