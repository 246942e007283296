/*
 * Gathers all access-change events of one system into a list for the backup. On restore, each
 * event is written into a target system, either through the events transceiver or through the demo
 * service. Each element converts itself through MBSectionEventAccessChange.
 */
using ElvoTor.FileFormats.Backup.DataParts.Base;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace ElvoTor.FileFormats.Backup.DataParts.Sections
{
	/// <summary>
	/// Container serialized as EventsAccessChange with one EventAccessChange element per event, no
	/// wrapper element.
	/// </summary>
	[XmlRoot("EventsAccessChange")]
	public class MBSectionEventsAccessChange : MBDataPart
	{
		#region "Properties"

		[XmlElement("EventAccessChange")]
		public List<MBSectionEventAccessChange> Events { get; set; }

		#endregion

		#region "Constructors"

		public MBSectionEventsAccessChange()
			: base()
		{
			Events = new List<MBSectionEventAccessChange>();
		}

		#endregion

		#region "Methods"

		public void GetData(MBContext context, int idSystem)
		{
			// One element is appended per event, in the order the transceiver returns them.
			// Calling GetData again adds duplicates.
			var eventsInfo = EventsTransceiver.GetAccessChangeEventsBySystem(idSystem);
			for (int i = 0; i < eventsInfo.Count; i++)
			{
				MBSectionEventAccessChange eventObject = new MBSectionEventAccessChange();
				eventObject.GetData(context, eventsInfo[i]);
				Events.Add(eventObject);
			}
		}

		public void SaveData(MBContext context, int idSystem)
		{
			for (int i = 0; i < Events.Count; i++)
			{
				Events[i].SaveData(context, idSystem);
			}
		}

		public void SaveDemoData(MBContext context, int idSystem)
		{
			// The flag is set on the demo service before any event is created, even when the list
			// is empty.
			EventsAccessChangeService.DataLoaded = true;
			for (int i = 0; i < Events.Count; i++)
			{
				Events[i].SaveDemoData(context, idSystem);
			}
		}

		#endregion
	}
}
