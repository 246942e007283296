/*
 * Backs up and restores every status-change event of one system. GetData fetches them from
 * EventsTransceiver and converts each in order. SaveData and SaveDemoData replay the list in that
 * order under the caller's idSystem.
 */
using ElvoTor.FileFormats.Backup.DataParts.Base;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace ElvoTor.FileFormats.Backup.DataParts.Sections
{
	[XmlRoot("EventsStatusChange")]
	public class MBSectionEventsStatusChange : MBDataPart
	{
		#region "Properties"

		/// <summary>
		/// Events are written as repeated EventStatusChange elements directly under the
		/// EventsStatusChange root.
		/// </summary>
		[XmlElement("EventStatusChange")]
		public List<MBSectionEventStatusChange> Events { get; set; }

		#endregion

		#region "Constructors"

		public MBSectionEventsStatusChange()
			: base()
		{
			Events = new List<MBSectionEventStatusChange>();
		}

		#endregion

		#region "Methods"

		/// <summary>
		/// Appends to Events without clearing, so a reused instance gathers duplicates.
		/// </summary>
		public void GetData(MBContext context, int idSystem)
		{
			var eventsInfo = EventsTransceiver.GetStatusChangeEventsBySystem(idSystem);

			int count = eventsInfo.Count;
			for (int i = 0; i < count; i++)
			{
				var eventInfo = eventsInfo[i];

				MBSectionEventStatusChange eventObject = new MBSectionEventStatusChange();
				eventObject.GetData(context, eventInfo);
				Events.Add(eventObject);
			}
		}

		public void SaveData(MBContext context, int idSystem)
		{
			int count = Events.Count;
			for (int i = 0; i < count; i++)
			{
				Events[i].SaveData(context, idSystem);
			}
		}

		public void SaveDemoData(MBContext context, int idSystem)
		{
			// The flag is set before the loop, so it is true even when no events follow or one of
			// them throws.
			EventsStatusChangeService.DataLoaded = true;

			int count = Events.Count;
			for (int i = 0; i < count; i++)
			{
				Events[i].SaveDemoData(context, idSystem);
			}
		}

		#endregion
	}
}
