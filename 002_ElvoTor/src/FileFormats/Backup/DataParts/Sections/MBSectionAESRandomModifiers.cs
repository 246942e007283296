/*
 * Moves a system's random modifiers between the CLIQ API transceiver and the backup. GetData turns
 * each KeyModifier and MAC into hexadecimal text. SaveData converts both back, wraps each in new
 * ProtectedBytes and creates the modifier under the given system, keyed by its IDFile.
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
	/// Random modifiers of a system, serialized as repeated AESRandomModifier elements; the bytes
	/// are held as hexadecimal text.
	/// </summary>
	[XmlRoot("AESRandomModifiers")]
	public class MBSectionAESRandomModifiers : MBDataPart
	{
		public MBSectionAESRandomModifiers()
		{
			RandomModifiers = new List<MBSectionAESRandomModifier>();
		}

		[XmlElement("AESRandomModifier")]
		public List<MBSectionAESRandomModifier> RandomModifiers { get; set; }

		public void GetData(MBContext context, int idSystem)
		{
			var randomModifiers = ServiceLocator.Current.GetService<ICLIQAPITransceiver>().GetRandomModifiersBySystem(idSystem);
			// Appends to RandomModifiers, so it expects the constructor's empty list; calling it
			// twice doubles every entry.
			for (int i = 0; i < randomModifiers.Count; i++)
			{
				RandomModifiers.Add(new MBSectionAESRandomModifier()
				{
					IDFile = randomModifiers[i].IDFile,
					KeyModifier = HexadecimalUtils.ByteArrayToHexadecimal(randomModifiers[i].KeyModifier.GetData()),
					MAC = HexadecimalUtils.ByteArrayToHexadecimal(randomModifiers[i].MAC.GetData())
				});
			}
		}

		public void SaveData(MBContext context, int idSystem)
		{
			var transceiver = ServiceLocator.Current.GetService<ICLIQAPITransceiver>();
			// Entries are created in list order under the idSystem argument, not the system they
			// came from; an exception stops the loop with the earlier entries already created.
			for (int i = 0; i < RandomModifiers.Count; i++)
			{
				MBSectionAESRandomModifier item = RandomModifiers[i];
				transceiver.CreateRandomModifier(idSystem, item.IDFile, new ProtectedBytes(HexadecimalUtils.HexadecimalToByteArray(item.KeyModifier)), new ProtectedBytes(HexadecimalUtils.HexadecimalToByteArray(item.MAC)));
			}
		}
	}
}
