/*
 * Carries one import/creation event between the event model and a backup entry. GetData splits the
 * event's composite ID into ElementType and IDElement and writes the timestamp as
 * invariant-culture text. SaveData and SaveDemoData rebuild the event from these fields. SaveData
 * sends it to EventsTransceiver, and SaveDemoData sends it to EventsImportCreationService.
 */
using ElvoTor.DataModel.Events;
using ElvoTor.FileFormats.Backup.DataParts.Base;
using System;
using System.Globalization;

namespace ElvoTor.FileFormats.Backup.DataParts.Sections
{
	public class MBSectionEventImportCreation : MBDataPart
	{
		#region "Properties"

		public int IDSystem { get; set; }
		public int IDEvent { get; set; }
		/// <summary>
		/// Stored as a byte and cast back to EventElementType on restore, so only element types
		/// from 0 to 255 round-trip.
		/// </summary>
		public byte ElementType { get; set; }
		public int IDElement { get; set; }
		/// <summary>
		/// Formatted with DateFormatter.CreationDateTimeFormat and the invariant culture, and
		/// parsed back with exactly the same pattern and culture.
		/// </summary>
		public string ImportCreationDateTime { get; set; }
		public int IDCKey { get; set; }
		public byte ElementStatus { get; set; }

		#endregion

		#region "Constructors"

		public MBSectionEventImportCreation()
			: base()
		{
			IDSystem = 0;
			IDEvent = 0;
			ElementType = 0;
			IDElement = 0;
			ImportCreationDateTime = "";
			IDCKey = 0;
			ElementStatus = 0;
		}

		#endregion

		#region "Methods"

		public void GetData(MBContext context, EventImportCreationInformation eventInfo)
		{
			IDSystem = eventInfo.IDSystem;
			IDEvent = eventInfo.IDEvent;
			ElementType = (byte)eventInfo.ID.ElementType;
			IDElement = eventInfo.ID.IDElement;
			ImportCreationDateTime = eventInfo.ImportCreationDateTime.ToString(ElvoTor.DataModel.DateFormatter.CreationDateTimeFormat, CultureInfo.InvariantCulture);
			ElementStatus = eventInfo.ElementStatus;
			IDCKey = eventInfo.IDCKey;
		}

		/// <summary>
		/// The stored IDSystem and IDEvent are not applied: the event takes the caller's idSystem,
		/// and no event ID is set here.
		/// </summary>
		public void SaveData(MBContext context, int idSystem)
		{
			var type = (ElvoTor.Types.Events.EventElementType)ElementType;
			EventImportCreationInformation eventInfo = new EventImportCreationInformation(type, IDElement);

			eventInfo.IDSystem = idSystem;
			// ParseExact throws FormatException when the text does not match the pattern,
			// including the "" constructor default.
			eventInfo.ImportCreationDateTime = DateTime.ParseExact(ImportCreationDateTime, ElvoTor.DataModel.DateFormatter.CreationDateTimeFormat, CultureInfo.InvariantCulture);
			eventInfo.ElementStatus = ElementStatus;
			eventInfo.IDCKey = IDCKey;

			EventsTransceiver.CreateImportCreationEvent(eventInfo);
		}

		/// <summary>
		/// Builds the event exactly as SaveData does; only the destination of the finished event
		/// differs.
		/// </summary>
		public void SaveDemoData(MBContext context, int idSystem)
		{
			var type = (ElvoTor.Types.Events.EventElementType)ElementType;
			EventImportCreationInformation eventInfo = new EventImportCreationInformation(type, IDElement);

			eventInfo.IDSystem = idSystem;
			eventInfo.ImportCreationDateTime = DateTime.ParseExact(ImportCreationDateTime, ElvoTor.DataModel.DateFormatter.CreationDateTimeFormat, CultureInfo.InvariantCulture);
			eventInfo.ElementStatus = ElementStatus;
			eventInfo.IDCKey = IDCKey;

			EventsImportCreationService.CreateDemoEvent(eventInfo);
		}

		#endregion
	}
}
