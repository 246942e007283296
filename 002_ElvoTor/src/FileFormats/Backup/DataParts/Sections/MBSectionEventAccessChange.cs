/*
 * Converts one access-change event between EventAccessChangeInformation and a flat, serializable
 * form. Enum values are stored as bytes and the date is stored as invariant-culture text. GetData
 * fills the fields from a model event. SaveData and SaveDemoData both rebuild the event through
 * CreateEvent, then hand it to the events transceiver or to the demo service.
 */
using ElvoTor.DataModel.Events;
using ElvoTor.FileFormats.Backup.DataParts.Base;
using ElvoTor.Types.Events;
using ElvoTor.Types.Lockchart;
using System;
using System.Globalization;

namespace ElvoTor.FileFormats.Backup.DataParts.Sections
{
	/// <summary>
	/// One access-change event as stored in a backup, its date in the fixed
	/// ElvoTor.DataModel.DateFormatter.CreationDateTimeFormat pattern.
	/// </summary>
	public class MBSectionEventAccessChange : MBDataPart
	{
		#region "Properties"

		public int IDSystem { get; set; }
		public int IDEvent { get; set; }
		public byte ElementType { get; set; }
		public int IDElement { get; set; }
		/// <summary>
		/// The text is written with ToString and read back with ParseExact, both using
		/// CreationDateTimeFormat and the invariant culture. Text in any other shape makes
		/// ParseExact throw a FormatException when the event is restored.
		/// </summary>
		public string AccessChangeDateTime { get; set; }
		public int IDCKey { get; set; }
		public byte ElementChangedType { get; set; }
		public int IDElementChanged { get; set; }
		public byte ChangedSide { get; set; }
		public byte ChangeType { get; set; }

		#endregion

		#region "Constructors"

		public MBSectionEventAccessChange()
			: base()
		{
			// With this empty default, an event that GetData never filled fails in CreateEvent,
			// because ParseExact rejects an empty string.
			AccessChangeDateTime = "";
		}

		#endregion

		#region "Methods"

		public void GetData(MBContext context, EventAccessChangeInformation eventInfo)
		{
			IDSystem = eventInfo.IDSystem;
			IDEvent = eventInfo.IDEvent;
			// The byte casts keep only the low 8 bits. Each enum value must therefore lie in
			// 0..255 to come back unchanged from the backup.
			ElementType = (byte)eventInfo.ID.ElementType;
			IDElement = eventInfo.ID.IDElement;
			AccessChangeDateTime = eventInfo.AccessChangeDateTime.ToString(ElvoTor.DataModel.DateFormatter.CreationDateTimeFormat, CultureInfo.InvariantCulture);
			IDCKey = eventInfo.IDCKey;
			ElementChangedType = (byte)eventInfo.ElementChangedType;
			IDElementChanged = eventInfo.IDElementChanged;
			ChangedSide = (byte)eventInfo.ChangedSide;
			ChangeType = (byte)eventInfo.ChangeType;
		}

		/// <summary>
		/// Restores into the given system; the stored IDEvent is not passed on.
		/// </summary>
		public void SaveData(MBContext context, int idSystem)
		{
			EventsTransceiver.CreateAccessChangeEvent(CreateEvent(idSystem));
		}

		public void SaveDemoData(MBContext context, int idSystem)
		{
			EventsAccessChangeService.CreateDemoEvent(CreateEvent(idSystem));
		}

		private EventAccessChangeInformation CreateEvent(int idSystem)
		{
			// The element type and ID go into the constructor. IDEvent is not set on the new
			// event.
			EventAccessChangeInformation eventInfo = new EventAccessChangeInformation((EventElementType)ElementType, IDElement);
			eventInfo.IDSystem = idSystem;
			// The text is parsed back into a DateTime here. This throws if the text does not match
			// the format.
			eventInfo.AccessChangeDateTime = DateTime.ParseExact(AccessChangeDateTime, ElvoTor.DataModel.DateFormatter.CreationDateTimeFormat, CultureInfo.InvariantCulture);
			eventInfo.IDCKey = IDCKey;
			eventInfo.ElementChangedType = (EventAccessChangedElementType)ElementChangedType;
			eventInfo.IDElementChanged = IDElementChanged;
			eventInfo.ChangedSide = (LockchartAccessSide)ChangedSide;
			eventInfo.ChangeType = (EventAccessChangeType)ChangeType;
			return eventInfo;
		}

		#endregion
	}
}
