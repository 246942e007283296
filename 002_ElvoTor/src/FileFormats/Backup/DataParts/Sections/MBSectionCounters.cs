/*
 * Carries the next employee and visitor numbers between the data layer and a backup section.
 * GetData copies both numbers from CountersTransceiver.GetCounters. SaveData and SaveDemoData
 * build a new Counters object from the stored values and pass it to a create call.
 */
using ElvoTor.FileFormats.Backup.DataParts.Base;

namespace ElvoTor.FileFormats.Backup.DataParts.Sections
{
	public class MBSectionCounters : MBDataPart
	{
		/// <summary>
		/// Both counters stay zero until GetData or a caller fills them.
		/// </summary>
		public MBSectionCounters()
		{
			NextEmployeeNumber = 0;
			NextVisitorNumber = 0;
		}

		public int NextEmployeeNumber { get; set; }
		public int NextVisitorNumber { get; set; }

		public void GetData(MBContext context)
		{
			var counters = CountersTransceiver.GetCounters();

		 NextEmployeeNumber = counters.NextEmployeeNumber;
			NextVisitorNumber = counters.NextVisitorNumber;
		}

		public void SaveData(MBContext context)
		{
			var counters = new ElvoTor.DataModel.Counters();

			counters.NextEmployeeNumber = NextEmployeeNumber;
			counters.NextVisitorNumber = NextVisitorNumber;
			CountersTransceiver.CreateCounters(counters);
		}

		public void SaveDemoData(MBContext context)
		{
			// Only the demo path goes through CountersService, and it sets DataLoaded before
			// creating the counters.
			CountersService.DataLoaded = true;
			var counters = new ElvoTor.DataModel.Counters();

			counters.NextEmployeeNumber = NextEmployeeNumber;
			counters.NextVisitorNumber = NextVisitorNumber;
			CountersService.CreateCounters(counters);
		}
	}
}
