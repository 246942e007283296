/*
 * Backs up and restores every import/creation event of one system. GetData fetches them from
 * EventsTransceiver and converts each in order. SaveData and SaveDemoData replay the list in that
 * order under the caller's idSystem.
 */
using ElvoTor.FileFormats.Backup.DataParts.Base;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace ElvoTor.FileFormats.Backup.DataParts.Sections
{
	[XmlRoot("EventsImportCreation")]
	public class MBSectionEventsImportCreation : MBDataPart
	{
		#region "Properties"

		/// <summary>
		/// Events are written as repeated EventImportCreation elements straight under the
		/// EventsImportCreation root.
		/// </summary>
		[XmlElement("EventImportCreation")]
		public List<MBSectionEventImportCreation> Events { get; set; }

		#endregion

		#region "Constructors"

		public MBSectionEventsImportCreation()
			: base()
		{
			Events = new List<MBSectionEventImportCreation>();
		}

		#endregion

		#region "Methods"

		/// <summary>
		/// Appends without clearing, so calling this twice on one instance duplicates every event.
		/// </summary>
		public void GetData(MBContext context, int idSystem)
		{
			var eventsInfo = EventsTransceiver.GetImportCreationEventsBySystem(idSystem);

			int count = eventsInfo.Count;
			for (int i = 0; i < count; i++)
			{
				var eventInfo = eventsInfo[i];

				MBSectionEventImportCreation eventObject = new MBSectionEventImportCreation();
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
			// The flag is set before any event is added, so it is true even for an empty list or
			// when an event fails to parse.
			EventsImportCreationService.DataLoaded = true;

			int count = Events.Count;
			for (int i = 0; i < count; i++)
			{
				Events[i].SaveDemoData(context, idSystem);
			}
		}

		#endregion
	}
}
