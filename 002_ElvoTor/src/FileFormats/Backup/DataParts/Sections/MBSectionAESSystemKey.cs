/*
 * Copies one system key between a CLIQ API key record and a flat backup entry, and recreates it
 * through the CLIQ API transceiver on restore. GetData copies the numeric fields, narrows FCode
 * and Status to bytes, and turns each byte-valued field into hexadecimal text. SaveData reverses
 * this. It wraps each non-empty byte array in ProtectedBytes and passes everything to
 * CreateSystemKey in one call.
 */
using ElvoTor.CLIQApi.Parts.DataModel.Entities;
using ElvoTor.CLIQApi.Types;
using ElvoTor.FileFormats.Backup.DataParts.Base;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.Security;

namespace ElvoTor.FileFormats.Backup.DataParts.Sections
{
	public class MBSectionAESSystemKey : MBDataPart
	{
		#region "Properties"

		public int IDSystem { get; set; }
		public int IDSystemKey { get; set; }
		/// <summary>
		/// FCode is held as a byte, so only codes from 0 to 255 round-trip; the same holds for
		/// Status.
		/// </summary>
		public byte FCode { get; set; }
		public int GR { get; set; }
		public int UID { get; set; }
		/// <summary>
		/// Each string field from here on holds the hex text of the source bytes, or keeps its ""
		/// default when the source value was null.
		/// </summary>
		public string KSWIDPWD { get; set; }
		public byte Status { get; set; }
		public string Kswid { get; set; }
		public string PIN { get; set; }
		public string PUK { get; set; }
		public string KUpdate { get; set; }

		#endregion

		#region "Constructors"

		public MBSectionAESSystemKey()
			: base()
		{ 
			IDSystem = 0;
			IDSystemKey = 0;
			FCode = 0;
			GR = 0;
			UID = 0;
			KSWIDPWD = "";
			Status = 0;
			Kswid = "";
			PIN = "";
			PUK = "";
			KUpdate = "";
		}

		#endregion

		#region "Methods"

		public void GetData(MBContext context, CLIQAPISystemKeyInformationExtended systemKey)
		{
			IDSystem = systemKey.IDSystem;
			IDSystemKey = systemKey.IDSystemKey;
			FCode = (byte)systemKey.FCode;
			GR = systemKey.Group;
			UID = systemKey.UID;
			Status = (byte)systemKey.Status;
			// A null source value is skipped, which leaves the field at whatever it held before.
			if(systemKey.KSWIDPWD != null)
				KSWIDPWD = HexadecimalUtils.ByteArrayToHexadecimal(systemKey.KSWIDPWD.GetData());
			if(systemKey.Kswid != null)
				Kswid = HexadecimalUtils.ByteArrayToHexadecimal(systemKey.Kswid.GetData());
			if(systemKey.PIN != null)
				PIN = HexadecimalUtils.ByteArrayToHexadecimal(systemKey.PIN.GetData());
			if(systemKey.PUK != null)
				PUK = HexadecimalUtils.ByteArrayToHexadecimal(systemKey.PUK.GetData());
			if(systemKey.KUpdate != null)
				KUpdate = HexadecimalUtils.ByteArrayToHexadecimal(systemKey.KUpdate.GetData());
		}

		public void SaveData(MBContext context, int idSystem)
		{
			// The transceiver is looked up on every call, so one must be registered before restore
			// runs.
			var externalApiService = ServiceLocator.Current.GetService<Transceivers.Interfaces.ICLIQAPITransceiver>();
			byte[] KSWIDPWD = HexadecimalUtils.HexadecimalToByteArray(this.KSWIDPWD);
			// A value that decodes to zero bytes is passed as null rather than as an empty
			// ProtectedBytes, undoing the null-skipping in GetData.
			if (KSWIDPWD.Length == 0) 
				KSWIDPWD = null;
			byte[] Kswid = HexadecimalUtils.HexadecimalToByteArray(this.Kswid);
			if (Kswid.Length == 0)
				Kswid = null;
			byte[] PIN = HexadecimalUtils.HexadecimalToByteArray(this.PIN);
			if (PIN.Length == 0)
				PIN = null;
			byte[] PUK = HexadecimalUtils.HexadecimalToByteArray(this.PUK);
			if (PUK.Length == 0)
				PUK = null;
			byte[] KUpdate = HexadecimalUtils.HexadecimalToByteArray(this.KUpdate);
			if (KUpdate.Length == 0)
				KUpdate = null;
			ProtectedBytes KSWIDPWDProtected = null, KswidProtected = null, PINProtected = null, PUKProtected = null, KUpdateProtected = null;
			if (Kswid != null)
				KswidProtected = new ProtectedBytes(Kswid);
			if (KSWIDPWD != null)
				KSWIDPWDProtected = new ProtectedBytes(KSWIDPWD);
			if (PIN != null)
				PINProtected = new ProtectedBytes(PIN);
			if (PUK != null)
				PUKProtected = new ProtectedBytes(PUK);
			if (KUpdate != null)
				KUpdateProtected = new ProtectedBytes(KUpdate);
			// The stored IDSystem is ignored and the key is created under the caller's idSystem,
			// while IDSystemKey comes from the backup. Kswid is passed before KSWIDPWD here,
			// unlike the field order.
			externalApiService.CreateSystemKey(idSystem, IDSystemKey, (CLIQAPIFCode)FCode, GR, UID, (CLIQAPISystemKeyStatus)Status, KswidProtected, KSWIDPWDProtected, PINProtected, PUKProtected, KUpdateProtected);
		}

		#endregion
	}
}
