/*
 * Carries one hand-in record as XML-serializable fields for a backup. GetData copies a HandIn
 * model into those fields and turns its creation time into invariant-culture text. SaveData and
 * SaveDemoData rebuild a HandIn from the fields and pass it to HandInsTransceiver or
 * HandInsService respectively.
 */
using System;
using System.Xml.Serialization;
using ElvoTor.FileFormats.Backup.DataParts.Base;

namespace ElvoTor.FileFormats.Backup.DataParts.Sections
{
	public class MBSectionHandIn : MBDataPart
	{
		public MBSectionHandIn() : base()
		{			
			IDSystem = 0;
			ID = 0;
			IDHandOut = 0;
			HandInText = "";
			CreationDateTime = "";
		}

		public int IDSystem { get; set; }

		public int ID { get; set; }

		public int IDHandOut { get; set; }

		public string HandInText { get; set; }

		public string CreationDateTime { get; set; }

		public void GetData(MBContext context, ElvoTor.DataModel.HandIn handIn)
		{
			// Assign values
			IDSystem = handIn.IDSystem;
			ID = handIn.ID;
			IDHandOut = handIn.IDHandOut;
			HandInText = handIn.HandInText;
			// The same format string and invariant culture are used by ParseExact on restore, so
			// the text written here must stay parseable by it.
			CreationDateTime = handIn.CreationDateTime.ToString(ElvoTor.DataModel.DateFormatter.CreationDateTimeFormat, System.Globalization.CultureInfo.InvariantCulture);
		}

		public void SaveData(MBContext context, int idSystem)
		{
			ElvoTor.DataModel.HandIn handIn = new ElvoTor.DataModel.HandIn();
			// The caller's idSystem is used instead of the stored IDSystem, so the record is
			// restored into whichever system is being loaded.
			handIn.IDSystem = idSystem;
			handIn.ID = ID;
			handIn.IDHandOut = IDHandOut;
			handIn.HandInText = HandInText;
			// ParseExact throws a FormatException for the empty default or for any text not in the
			// expected format, and the hand-in is then not created.
			handIn.CreationDateTime = DateTime.ParseExact(CreationDateTime, ElvoTor.DataModel.DateFormatter.CreationDateTimeFormat, System.Globalization.CultureInfo.InvariantCulture);

			// Save hand in
			HandInsTransceiver.CreateHandIn(handIn);
		}

		public void SaveDemoData(MBContext context, int idSystem)
		{
			ElvoTor.DataModel.HandIn handIn = new ElvoTor.DataModel.HandIn();
			handIn.IDSystem = idSystem;
			handIn.ID = ID;
			handIn.IDHandOut = IDHandOut;
			handIn.HandInText = HandInText;
			handIn.CreationDateTime = DateTime.ParseExact(CreationDateTime, ElvoTor.DataModel.DateFormatter.CreationDateTimeFormat, System.Globalization.CultureInfo.InvariantCulture);

			// Save hand in
			HandInsService.CreateHandIn(handIn);
		}
	}
}
