/*
 * Maps the XML root "OverdueEmployeeNotifications" to a list of entries, each written as an
 * "OverdueEmployeeNotification" element. GetData asks OverdueEmployeeNotificationsTransceiver for
 * a system's notifications and wraps each one in an entry. SaveData and SaveDemoData hand every
 * entry the target system id, in list order.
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
	[XmlRoot("OverdueEmployeeNotifications")]
	public class MBSectionOverdueEmployeeNotifications : MBDataPart
	{
		public MBSectionOverdueEmployeeNotifications() : base()
		{
			OverdueEmployeeNotifications = new List<MBSectionOverdueEmployeeNotification>();
		}

		[XmlElement("OverdueEmployeeNotification")]
		public List<MBSectionOverdueEmployeeNotification> OverdueEmployeeNotifications { get; set; }

		/// <summary>
		/// New entries are appended after whatever the list already holds, so repeated calls
		/// duplicate them.
		/// </summary>
		public void GetData(MBContext context, int idSystem)
		{
			// Get overdue employees notifications
			ObservableCollection<ElvoTor.DataModel.OverdueEmployeeNotification> overdueEmployeesNotifications = OverdueEmployeeNotificationsTransceiver.GetOverdueEmployeesNotifications(idSystem);

			var count = overdueEmployeesNotifications.Count;
			for (var i = 0; i < count; i++)
			{
				ElvoTor.DataModel.OverdueEmployeeNotification notification = overdueEmployeesNotifications[i];
				MBSectionOverdueEmployeeNotification section = new MBSectionOverdueEmployeeNotification();
				section.GetData(context, notification);
				OverdueEmployeeNotifications.Add(section);
			}
		}

		public void SaveData(MBContext context, int idSystem)
		{
			// Each entry receives the caller's idSystem; an exception from one entry stops the
			// loop, and later entries are not restored.
			for (var i = 0; i < OverdueEmployeeNotifications.Count; i++)
			{
				OverdueEmployeeNotifications[i].SaveData(context, idSystem);
			}
		}

		public void SaveDemoData(MBContext context, int idSystem)
		{
			// OverdueEmployeesNotificationsService is marked as loaded first, including when there
			// are no entries to restore.
			OverdueEmployeesNotificationsService.DataLoaded = true;
			for (var i = 0; i < OverdueEmployeeNotifications.Count; i++)
			{
				OverdueEmployeeNotifications[i].SaveDemoData(context, idSystem);
			}
		}
	}
}
