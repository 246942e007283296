/*
 * Moves a system's crypto keys between the CLIQ API transceiver and the backup. GetData reads the
 * keys and stores each one as hexadecimal text. SaveData turns that text back into bytes and
 * creates each key again under the given system.
 */
using ElvoTor.FileFormats.Backup.DataParts.Base;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.Security;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace ElvoTor.FileFormats.Backup.DataParts.Sections
{
	/// <summary>
	/// Crypto keys of a system, serialized as repeated AESCryptoKey elements; the key bytes are
	/// held as hexadecimal text.
	/// </summary>
	[XmlRoot("AESCryptoKeys")]
	public class MBSectionAESCryptoKeys : MBDataPart
	{
		public MBSectionAESCryptoKeys()
		{
			CryptoKeys = new List<MBSectionAESCryptoKey>();
		}

		[XmlElement("AESCryptoKey")]
		public List<MBSectionAESCryptoKey> CryptoKeys { get; set; }

		public void GetData(MBContext context, int idSystem)
		{
			var cryptoKeys = ServiceLocator.Current.GetService<ICLIQAPITransceiver>().GetCryptoKeysBySystem(idSystem);
			// Entries are appended, so GetData relies on the empty list from the constructor; a
			// second call adds every key twice.
			for (int i = 0; i < cryptoKeys.Count; i++)
			{
				CryptoKeys.Add(new MBSectionAESCryptoKey()
				{
					IDSystemKey = cryptoKeys[i].IDSystemKey,
					IDFile = cryptoKeys[i].IDFile,
					Key = HexadecimalUtils.ByteArrayToHexadecimal(cryptoKeys[i].Key.GetData())
				});
			}
		}

		public void SaveData(MBContext context, int idSystem)
		{
			var transceiver = ServiceLocator.Current.GetService<ICLIQAPITransceiver>();
			// Makes one create call per entry, in list order; if one call throws, the keys before
			// it stay created.
			for (int i = 0; i < CryptoKeys.Count; i++)
			{
				transceiver.CreateCryptoKey(idSystem, CryptoKeys[i].IDSystemKey, CryptoKeys[i].IDFile, new ProtectedBytes(HexadecimalUtils.HexadecimalToByteArray(CryptoKeys[i].Key)));
			}
		}
	}
}
