/*
 * Backs up and restores every system key of one system as a list of per-key entries. GetData asks
 * the CLIQ API transceiver for the system's keys and converts them in the returned order. SaveData
 * replays the list in that order, and each item resolves its own transceiver.
 */
using ElvoTor.CLIQApi.Types;
using ElvoTor.FileFormats.Backup.DataParts.Base;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace ElvoTor.FileFormats.Backup.DataParts.Sections
{
	[XmlRoot("AESSystemKeys")]
	public class MBSectionAESSystemKeys : MBDataPart
	{
		#region "Properties"

		/// <summary>
		/// Keys are written as repeated AESSystemKey elements directly under the AESSystemKeys
		/// root, with no wrapper element.
		/// </summary>
		[XmlElement("AESSystemKey")]
		public List<MBSectionAESSystemKey> SystemKeys { get; set; }

		#endregion

		#region "Constructors"

		public MBSectionAESSystemKeys()
			: base()
		{
			SystemKeys = new List<MBSectionAESSystemKey>();
		}

		#endregion

		#region "Methods"

		/// <summary>
		/// Appends without clearing, so a second call on one instance duplicates every key.
		/// </summary>
		public void GetData(MBContext context, int idSystem)
		{
			var externalApiService = ServiceLocator.Current.GetService<ICLIQAPITransceiver>();
			var systemKeys = externalApiService.GetSystemKeysBySystem(idSystem);

			int count = systemKeys.Count;
			for (int i = 0; i < count; i++)
			{
				var systemKey = systemKeys[i];

				MBSectionAESSystemKey systemKeyObject = new MBSectionAESSystemKey();
				systemKeyObject.GetData(context, systemKey);
				SystemKeys.Add(systemKeyObject);
			}
		}

		public void SaveData(MBContext context, int idSystem)
		{
			int count = SystemKeys.Count;
			for (int i = 0; i < count; i++)
			{
				SystemKeys[i].SaveData(context, idSystem);
			}
		}

		#endregion
	}
}
