/*
 * Backs up and restores the schedule templates of one system. GetData fetches them from
 * ScheduleTemplatesTransceiver and converts each into a per-template entry. SaveData and
 * SaveDemoData replay the entries in list order under the caller's idSystem.
 */
using ElvoTor.FileFormats.Backup.DataParts.Base;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace ElvoTor.FileFormats.Backup.DataParts.Sections
{
	[XmlRoot("ScheduleTemplates")]
	public class MBSectionScheduleTemplates : MBDataPart
	{
		#region "Properties"

		/// <summary>
		/// Templates are written as repeated ScheduleTemplate elements directly under the
		/// ScheduleTemplates root.
		/// </summary>
		[XmlElement("ScheduleTemplate")]
		public List<MBSectionScheduleTemplate> ScheduleTemplates { get; set; }

		#endregion

		#region "Constructors"

		public MBSectionScheduleTemplates()
			: base()
		{
			ScheduleTemplates = new List<MBSectionScheduleTemplate>();
		}

		#endregion

		#region "Methods"

		/// <summary>
		/// Adds to whatever the list already holds, so call it once per fresh instance.
		/// </summary>
		public void GetData(MBContext context, int idSystem)
		{
			var objects = ScheduleTemplatesTransceiver.GetScheduleTemplatesBySystem(idSystem);

			int count = objects.Count;
			for (int i = 0; i < count; i++)
			{
				var o = objects[i];

				MBSectionScheduleTemplate po = new MBSectionScheduleTemplate();
				po.GetData(context, o);
				ScheduleTemplates.Add(po);
			}
		}

		public void SaveData(MBContext context, int idSystem)
		{
			int count = ScheduleTemplates.Count;
			for (int i = 0; i < count; i++)
			{
				ScheduleTemplates[i].SaveData(context, idSystem);
			}
		}

		public void SaveDemoData(MBContext context, int idSystem)
		{
			// The flag is set before any template is added, so it stays true even for an empty
			// list.
			ScheduleTemplatesService.DataLoaded = true;

			int count = ScheduleTemplates.Count;
			for (int i = 0; i < count; i++)
			{
				ScheduleTemplates[i].SaveDemoData(context, idSystem);
			}
		}

		#endregion
	}
}
