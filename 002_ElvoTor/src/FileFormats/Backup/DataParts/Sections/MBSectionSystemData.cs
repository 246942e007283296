/*
 * Carries one system record through a backup. GetData fills the section's properties from the
 * stored system with a given ID, and SaveData or SaveDemoData rebuild a SystemData from them and
 * hand it to SystemsService. The two enums are held here as bytes and cast back to
 * SystemEncryptionMode and SystemType on restore, so the byte values must match those enum values.
 * Which service call SaveData makes depends on the context's backup type.
 */
using System;
using ElvoTor.DataModel;
using ElvoTor.FileFormats.Backup.DataParts.Base;
using ElvoTor.Types.Systems;

namespace ElvoTor.FileFormats.Backup.DataParts.Sections
{
	public class MBSectionSystemData : MBDataPart
	{
		private int _ID;
		private string _SystemNumber;
		private string _Project;
		private long _Version;
		private string _Notes;
		private string _CustomerName;
		private string _CustomerAddress;
		private string _CustomerCity;
		private string _CustomerZipCode;
		private string _CustomerCountry;
		private string _CustomerPhone;
		private string _CustomerEmail;
		private byte _EncryptionMode;
		private byte _Type;
		private bool _DSTEnabled;


		/// <summary>
		/// Strings start empty rather than null so an unfilled section restores blank text.
		/// DSTEnabled is not set here and keeps the bool default of false.
		/// </summary>
		public MBSectionSystemData()
		{
			ID = 0;
			SystemNumber = "";
			Project = "";
			Version = 0;
			Notes = "";
			CustomerName = "";
			CustomerAddress = "";
			CustomerCity = "";
			CustomerZipCode = "";
			CustomerCountry = "";
			CustomerPhone = "";
			CustomerEmail = "";
			EncryptionMode = 0;
			Type = 0;
		}

		public int ID
		{
			get { return _ID; }
			set { _ID = value; }
		}

		public string SystemNumber
		{
			get { return _SystemNumber; }
			set { _SystemNumber = value; }
		}

		public string Project
		{
			get { return _Project; }
			set { _Project = value; }
		}

		public long Version
		{
			get { return _Version; }
			set { _Version = value; }
		}

		public string Notes
		{
			get { return _Notes; }
			set { _Notes = value; }
		}

		public string CustomerName
		{
			get { return _CustomerName; }
			set { _CustomerName = value; }
		}

		public string CustomerAddress
		{
			get { return _CustomerAddress; }
			set { _CustomerAddress = value; }
		}

		public string CustomerCity
		{
			get { return _CustomerCity; }
			set { _CustomerCity = value; }
		}

		public string CustomerZipCode
		{
			get { return _CustomerZipCode; }
			set { _CustomerZipCode = value; }
		}

		public string CustomerCountry
		{
			get { return _CustomerCountry; }
			set { _CustomerCountry = value; }
		}

		public string CustomerPhone
		{
			get { return _CustomerPhone; }
			set { _CustomerPhone = value; }
		}

		public string CustomerEmail
		{
			get { return _CustomerEmail; }
			set { _CustomerEmail = value; }
		}

		public byte EncryptionMode
		{
			get { return _EncryptionMode; }
			set { _EncryptionMode = value; }
		}

		public byte Type
		{
			get { return _Type; }
			set { _Type = value; }
		}

		public bool DSTEnabled
		{
			get { return _DSTEnabled; }
			set { _DSTEnabled = value; }
		}


		/// <summary>
		/// Reads the system with idSystem through SystemsTransceiver and copies each field, casting
		/// the encryption mode and type enums down to bytes.
		/// </summary>
		public void GetData(MBContext context, int idSystem)
		{
			SystemData system = SystemsTransceiver.GetSystemByID(idSystem);

			ID = system.ID;
			SystemNumber = system.SystemNumber;
			Project = system.Project;
			Version = system.Version;
			Notes = system.Notes;
			CustomerName = system.CustomerName;
			CustomerAddress = system.CustomerAddress;
			CustomerCity = system.CustomerCity;
			CustomerZipCode = system.CustomerZipCode;
			CustomerCountry = system.CustomerCountry;
			CustomerPhone = system.CustomerPhone;
			CustomerEmail = system.CustomerEmail;
			EncryptionMode = (byte)system.EncryptionMode;
			Type = (byte)system.Type;
			DSTEnabled = system.DSTEnabled;
		}

		public void SaveData(MBContext context)
		{
			// Builds a fresh SystemData from the section, carrying over the backed-up ID.
			SystemData system = new SystemData();
			system.SystemNumber = SystemNumber;
			system.Project = Project;
			system.Version = Version;
			system.Notes = Notes;
			system.CustomerName = CustomerName;
			system.CustomerAddress = CustomerAddress;
			system.CustomerCity = CustomerCity;
			system.CustomerZipCode = CustomerZipCode;
			system.CustomerCountry = CustomerCountry;
			system.CustomerPhone = CustomerPhone;
			system.CustomerEmail = CustomerEmail;
			system.EncryptionMode = (SystemEncryptionMode)EncryptionMode;
			system.Type = (SystemType)Type;
			system.ID = ID;
			system.DSTEnabled = DSTEnabled;

			// For a single-system backup, CreateSystem returns the stored record, and the
			// section's ID is replaced by the ID that record carries, so it may differ from the
			// one read from the backup.
			if (context.BackupType == Types.ManagerBackupType.System)
			{
				system = SystemsService.CreateSystem(system);
				ID = system.ID;
			}

			// For a full backup the record is written through CreateSystemExtended with its
			// backed-up ID. For any other backup type neither branch runs and nothing is stored.
			if (context.BackupType == Types.ManagerBackupType.Full)
			{
				SystemsService.CreateSystemExtended(system);
			}
		}

		/// <summary>
		/// Sets SystemsService.DataLoaded first, then stores the record through
		/// CreateSystemExtended. The record takes the section's values except system number,
		/// project, city and zip code, which are replaced by fixed strings.
		/// </summary>
		public void SaveDemoData(MBContext context)
		{
			SystemsService.DataLoaded = true;

			SystemData system = new SystemData
			{
				SystemNumber = "1005",
				Project = "1",
				Version = Version,
				Notes = Notes,
				CustomerName = CustomerName,
				CustomerAddress = CustomerAddress,
				CustomerCity = "10001",
				CustomerZipCode = "12345",
				CustomerCountry = CustomerCountry,
				CustomerPhone = CustomerPhone,
				CustomerEmail = CustomerEmail,
				EncryptionMode = (SystemEncryptionMode)EncryptionMode,
				Type = (SystemType)Type,
				ID = ID,
				DSTEnabled = DSTEnabled
			};

			SystemsService.CreateSystemExtended(system);
		}
	}
}
