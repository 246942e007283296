/*
 * Carries one hand-out record as XML-serializable fields for a backup. GetData copies a HandOut
 * model in, storing its two enum values as bytes and its three timestamps as invariant-culture
 * text. SaveData and SaveDemoData reverse those conversions, build a new HandOut and pass it to
 * HandOutsTransceiver or HandOutsService respectively. The two save methods differ only in that
 * target.
 */
using System;
using System.Xml.Serialization;
using ElvoTor.FileFormats.Backup.DataParts.Base;
using ElvoTor.Types.HandOutIn;
using ElvoTor.DataModel;

namespace ElvoTor.FileFormats.Backup.DataParts.Sections
{
	public class MBSectionHandOut : MBDataPart
	{
		public MBSectionHandOut() : base()
		{
			IDSystem = 0;
			ID = 0;
			KeyType = (byte)0;
			IDKey = 0;
			IDPerson = 0;
			PersonType = (byte)0;
			// The three date fields default to empty strings, which ParseExact in the save methods
			// rejects, so they must be filled before a record is restored.
			HandOutDateTime = "";
			HandInDateTime = "";
			IDUser = 0;
			HandOutText = "";
			CreationDateTime = "";
			IDHandIn = 0;
		}

		public int IDSystem { get; set; }

		public int ID { get; set; }

		/// <summary>
		/// Holds the HandOutKeyType value cast to a byte; the save methods cast it back.
		/// </summary>
		public byte KeyType { get; set; }

		public int IDKey { get; set; }

		public int IDPerson { get; set; }

		/// <summary>
		/// Holds the HandOutPersonType value cast to a byte in the same way.
		/// </summary>
		public byte PersonType { get; set; }

		public string HandOutDateTime { get; set; }

		public string HandInDateTime { get; set; }

		public int IDUser { get; set; }

		public string HandOutText { get; set; }

		public string CreationDateTime { get; set; }

		/// <summary>
		/// Copied unchanged in both directions; nothing here checks that a matching hand-in exists.
		/// </summary>
		public int IDHandIn { get; set; }

		public void GetData(MBContext context, ElvoTor.DataModel.HandOut handOut)
		{
			// Assign values
			IDSystem = handOut.IDSystem;
			ID = handOut.ID;
			KeyType = (byte)handOut.KeyType;
			IDKey = handOut.IDKey;
			IDPerson = handOut.IDPerson;
			PersonType = (byte)handOut.PersonType;
			// All three timestamps share one format string and the invariant culture with the
			// ParseExact calls in the save methods, keeping the round trip symmetric.
			HandOutDateTime = handOut.HandOutDateTime.ToString(ElvoTor.DataModel.DateFormatter.CreationDateTimeFormat, System.Globalization.CultureInfo.InvariantCulture);
			HandInDateTime = handOut.HandInDateTime.ToString(ElvoTor.DataModel.DateFormatter.CreationDateTimeFormat, System.Globalization.CultureInfo.InvariantCulture);
			IDUser = handOut.IDUser;
			HandOutText = handOut.HandOutText;
			CreationDateTime = handOut.CreationDateTime.ToString(ElvoTor.DataModel.DateFormatter.CreationDateTimeFormat, System.Globalization.CultureInfo.InvariantCulture);
			IDHandIn = handOut.IDHandIn;
		}

		public void SaveData(MBContext context, int idSystem)
		{
			ElvoTor.DataModel.HandOut handOut = new ElvoTor.DataModel.HandOut();
			// The stored IDSystem is ignored; the caller's system id is written instead.
			handOut.IDSystem = idSystem;
			handOut.ID = ID;
			handOut.KeyType = (HandOutKeyType)KeyType;
			handOut.IDKey = IDKey;
			handOut.IDPerson = IDPerson;
			handOut.PersonType = (HandOutPersonType)PersonType;
			// If any of these three parses throws, the exception leaves the method before
			// CreateHandOut runs, so nothing is saved for this record.
			handOut.HandOutDateTime = DateTime.ParseExact(HandOutDateTime, ElvoTor.DataModel.DateFormatter.CreationDateTimeFormat, System.Globalization.CultureInfo.InvariantCulture);
			handOut.HandInDateTime = DateTime.ParseExact(HandInDateTime, ElvoTor.DataModel.DateFormatter.CreationDateTimeFormat, System.Globalization.CultureInfo.InvariantCulture);
			handOut.IDUser = IDUser;
			handOut.HandOutText = HandOutText;
			handOut.CreationDateTime = DateTime.ParseExact(CreationDateTime, ElvoTor.DataModel.DateFormatter.CreationDateTimeFormat, System.Globalization.CultureInfo.InvariantCulture);
			handOut.IDHandIn = IDHandIn;

			// Save hand out
			HandOutsTransceiver.CreateHandOut(handOut);
		}

		/// <summary>
		/// Same conversion as SaveData; only the destination, HandOutsService, differs.
		/// </summary>
		public void SaveDemoData(MBContext context, int idSystem)
		{
			ElvoTor.DataModel.HandOut handOut = new ElvoTor.DataModel.HandOut();
			handOut.IDSystem = idSystem;
			handOut.ID = ID;
			handOut.KeyType = (HandOutKeyType)KeyType;
			handOut.IDKey = IDKey;
			handOut.IDPerson = IDPerson;
			handOut.PersonType = (HandOutPersonType)PersonType;
			handOut.HandOutDateTime = DateTime.ParseExact(HandOutDateTime, ElvoTor.DataModel.DateFormatter.CreationDateTimeFormat, System.Globalization.CultureInfo.InvariantCulture);
			handOut.HandInDateTime = DateTime.ParseExact(HandInDateTime, ElvoTor.DataModel.DateFormatter.CreationDateTimeFormat, System.Globalization.CultureInfo.InvariantCulture);
			handOut.IDUser = IDUser;
			handOut.HandOutText = HandOutText;
			handOut.CreationDateTime = DateTime.ParseExact(CreationDateTime, ElvoTor.DataModel.DateFormatter.CreationDateTimeFormat, System.Globalization.CultureInfo.InvariantCulture);
			handOut.IDHandIn = IDHandIn;

			// Save hand out
			HandOutsService.CreateHandOut(handOut);
		}
	}
}
