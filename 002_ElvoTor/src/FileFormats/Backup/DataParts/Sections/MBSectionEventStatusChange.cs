/*
 * Carries one status-change event between the event model and a backup entry, including the key
 * holder ID and free-text comments. GetData splits the event's composite ID into ElementType and
 * IDElement and formats the timestamp with the invariant culture. SaveData and SaveDemoData
 * rebuild an equivalent event from these fields. SaveData sends it to EventsTransceiver, and
 * SaveDemoData sends it to EventsStatusChangeService.
 */
using ElvoTor.DataModel.Events;
using ElvoTor.FileFormats.Backup.DataParts.Base;
using System;
using System.Globalization;

namespace ElvoTor.FileFormats.Backup.DataParts.Sections
{
	public class MBSectionEventStatusChange : MBDataPart
	{
		#region "Properties"

		public int IDSystem { get; set; }
		public int IDEvent { get; set; }
		/// <summary>
		/// Only a byte of the element type is kept, so types above 255 do not survive the round
		/// trip.
		/// </summary>
		public byte ElementType { get; set; }
		public int IDElement { get; set; }
		/// <summary>
		/// Written and read with the ElvoTor.DataModel.DateFormatter.CreationDateTimeFormat pattern; both sides must use the same
		/// pattern or restore fails to parse.
		/// </summary>
		public string StatusChangeDateTime { get; set; }
		public int IDCKey { get; set; }
		public byte ElementStatus { get; set; }
		public int IDKeyHolder { get; set; }
		/// <summary>
		/// Copied as-is from the source event, so a null there replaces the "" default with null.
		/// </summary>
		public string Comments { get; set; }

		#endregion

		#region "Constructors"

		public MBSectionEventStatusChange()
			: base()
		{
			IDSystem = 0;
			IDEvent = 0;
			ElementType = 0;
			IDElement = 0;
			StatusChangeDateTime = "";
			IDCKey = 0;
			ElementStatus = 0;
			IDKeyHolder = 0;
			Comments = "";
		}

		#endregion

		#region "Methods"

		public void GetData(MBContext context, EventStatusChangeInformation eventInfo)
		{
			IDSystem = eventInfo.IDSystem;
			IDEvent = eventInfo.IDEvent;
			ElementType = (byte)eventInfo.ID.ElementType;
			IDElement = eventInfo.ID.IDElement;
			StatusChangeDateTime = eventInfo.StatusChangeDateTime.ToString(ElvoTor.DataModel.DateFormatter.CreationDateTimeFormat, CultureInfo.InvariantCulture);
			ElementStatus = eventInfo.ElementStatus;
			IDCKey = eventInfo.IDCKey;
			IDKeyHolder = eventInfo.IDKeyHolder;
			Comments = eventInfo.Comments;
		}

		/// <summary>
		/// The event is rebuilt from element type and ID alone. IDSystem comes from the caller, and
		/// the stored IDEvent is not used.
		/// </summary>
		public void SaveData(MBContext context, int idSystem)
		{
			var type = (ElvoTor.Types.Events.EventElementType)ElementType;
			EventStatusChangeInformation eventInfo = new EventStatusChangeInformation(type, IDElement);

			eventInfo.IDSystem = idSystem;
			// Throws FormatException when the text does not match the pattern exactly. An entry
			// still holding its "" default therefore cannot be restored.
			eventInfo.StatusChangeDateTime = DateTime.ParseExact(StatusChangeDateTime, ElvoTor.DataModel.DateFormatter.CreationDateTimeFormat, CultureInfo.InvariantCulture);
			eventInfo.ElementStatus = ElementStatus;
			eventInfo.IDCKey = IDCKey;
			eventInfo.IDKeyHolder = IDKeyHolder;
			eventInfo.Comments = Comments;

			EventsTransceiver.CreateStatusChangeEvent(eventInfo);
		}

		/// <summary>
		/// Same construction as SaveData, but the event goes to
		/// EventsStatusChangeService.CreateDemoEvent instead of the transceiver.
		/// </summary>
		public void SaveDemoData(MBContext context, int idSystem)
		{
			var type = (ElvoTor.Types.Events.EventElementType)ElementType;
			EventStatusChangeInformation eventInfo = new EventStatusChangeInformation(type, IDElement);

			eventInfo.IDSystem = idSystem;
			eventInfo.StatusChangeDateTime = DateTime.ParseExact(StatusChangeDateTime, ElvoTor.DataModel.DateFormatter.CreationDateTimeFormat, CultureInfo.InvariantCulture);
			eventInfo.ElementStatus = ElementStatus;
			eventInfo.IDCKey = IDCKey;
			eventInfo.IDKeyHolder = IDKeyHolder;
			eventInfo.Comments = Comments;

			EventsStatusChangeService.CreateDemoEvent(eventInfo);
		}

		#endregion
	}
}
