/*
 * Maps the XML root "OverdueVisitorNotifications" to a list of entries, each written as an
 * "OverdueVisitorNotification" element. GetData asks OverdueVisitorNotificationsTransceiver for
 * one system's notifications and wraps each in an entry. SaveData and SaveDemoData pass the
 * caller's system id to every entry, in list order.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using ElvoTor.Types.Notifications;
using ElvoTor.FileFormats.Backup.DataParts.Base;
using System.Data;
using System.Data.SqlClient;
using ElvoTor.DataModel;

namespace ElvoTor.FileFormats.Backup.DataParts.Sections
{
	[XmlRoot("OverdueVisitorNotifications")]
	public class MBSectionOverdueVisitorNotifications : MBDataPart
	{
		public MBSectionOverdueVisitorNotifications() : base()
		{
			OverdueVisitorNotifications = new List<MBSectionOverdueVisitorNotification>();
		}

		[XmlElement("OverdueVisitorNotification")]
		public List<MBSectionOverdueVisitorNotification> OverdueVisitorNotifications { get; set; }

		/// <summary>
		/// Results are appended to the current list without clearing it, so repeated calls on one
		/// instance duplicate every notification.
		/// </summary>
		public void GetData(MBContext context, int idSystem)
		{
			// Get overdue visitors notifications
			ObservableCollection<ElvoTor.DataModel.OverdueVisitorNotification> overdueVisitorNotifications = OverdueVisitorNotificationsTransceiver.GetOverdueVisitorsNotifications(idSystem);

			var count = overdueVisitorNotifications.Count;
			for (var i = 0; i < count; i++)
			{
				ElvoTor.DataModel.OverdueVisitorNotification notification = overdueVisitorNotifications[i];
				MBSectionOverdueVisitorNotification section = new MBSectionOverdueVisitorNotification();
				section.GetData(context, notification);
				OverdueVisitorNotifications.Add(section);
			}
		}

		public void SaveData(MBContext context, int idSystem)
		{
			// Each entry receives the caller's idSystem; an exception from one entry stops the
			// loop, and later entries are not restored.
			for (var i = 0; i < OverdueVisitorNotifications.Count; i++)
			{
				OverdueVisitorNotifications[i].SaveData(context, idSystem);
			}
		}

		public void SaveDemoData(MBContext context, int idSystem)
		{
			// OverdueVisitorsNotificationsService is marked as loaded before the loop, even when
			// there are no entries.
			OverdueVisitorsNotificationsService.DataLoaded = true;
			for (var i = 0; i < OverdueVisitorNotifications.Count; i++)
			{
				OverdueVisitorNotifications[i].SaveDemoData(context, idSystem);
			}
		}
	}
}
