/*
 * Backs up and restores the CKey tasks of one job. GetData fetches the tasks by the job's IDSystem
 * and ID and converts each into a per-task entry. SaveData and SaveDemoData hand every entry the
 * same job, in list order.
 */
using ElvoTor.DataModel;
using ElvoTor.FileFormats.Backup.DataParts.Base;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace ElvoTor.FileFormats.Backup.DataParts.Sections
{
	[XmlRoot("CKeyTasks")]
	public class MBSectionCKeyTasks : MBDataPart
	{
		#region "Properties"

		[XmlElement("CKeyTask")]
		public List<MBSectionCKeyTask> CKeyTasks { get; set; }

		#endregion

		#region "Constructors"

		public MBSectionCKeyTasks()
			: base()
		{
			CKeyTasks = new List<MBSectionCKeyTask>();
		}

		#endregion

		#region "Methods"

		public void GetData(MBContext context, Job job)
		{
			// Results are appended to the existing list, so a reused instance collects duplicates.
			var objects = CKeyTasksTransceiver.GetCKeyTasksByJob(job.IDSystem, job.ID);

			int count = objects.Count;
			for (int i = 0; i < count; i++)
			{
				var o = objects[i];

				MBSectionCKeyTask po = new MBSectionCKeyTask();
				po.GetData(context, o);
				CKeyTasks.Add(po);
			}
		}

		public void SaveData(MBContext context, Job job)
		{
			int count = CKeyTasks.Count;
			for (int i = 0; i < count; i++)
			{
				CKeyTasks[i].SaveData(context, job);
			}
		}

		public void SaveDemoData(MBContext context, Job job)
		{
			// The flag is set before the loop, so it ends up true even when the list is empty.
			CKeyTasksService.DataLoaded = true;

			int count = CKeyTasks.Count;
			for (int i = 0; i < count; i++)
			{
				CKeyTasks[i].SaveDemoData(context, job);
			}
		}

		#endregion
	}
}
