/*
 * Maps the XML root "HandIns" to a list of hand-in entries, each written as a "HandIn" element.
 * GetData fills the list from HandInsTransceiver for one system, and SaveData and SaveDemoData
 * restore the entries in list order.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using ElvoTor.FileFormats.Backup.DataParts.Base;
using System.Data;
using System.Data.SqlClient;
using ElvoTor.DataModel;

namespace ElvoTor.FileFormats.Backup.DataParts.Sections
{
	[XmlRoot("HandIns")]
	public class MBSectionHandIns : MBDataPart
	{
		public MBSectionHandIns() : base()
		{
			HandIns = new List<MBSectionHandIn>();
		}

		[XmlElement("HandIn")]
		public List<MBSectionHandIn> HandIns { get; set; }

		/// <summary>
		/// Entries are appended to the existing list, so a second call on the same instance adds
		/// every record again.
		/// </summary>
		public void GetData(MBContext context, int idSystem)
		{
			// Get hand ins
			ObservableCollection<HandIn> handIns = HandInsTransceiver.GetHandInsBySystem(idSystem);

			var count = handIns.Count;
			for (var i = 0; i < count; i++)
			{
				ElvoTor.DataModel.HandIn handOut = handIns[i];
				MBSectionHandIn section = new MBSectionHandIn();
				section.GetData(context, handOut);
				HandIns.Add(section);
			}
		}

		public void SaveData(MBContext context, int idSystem)
		{
			for (var i = 0; i < HandIns.Count; i++)
			{
				HandIns[i].SaveData(context, idSystem);
			}
		}

		public void SaveDemoData(MBContext context, int idSystem)
		{
			// The flag is set before any entry is passed on, even when the list is empty.
			HandInsService.DataLoaded = true;

			for (var i = 0; i < HandIns.Count; i++)
			{
				HandIns[i].SaveDemoData(context, idSystem);
			}
		}
	}
}
