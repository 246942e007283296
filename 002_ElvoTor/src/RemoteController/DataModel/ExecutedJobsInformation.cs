/*
 * Pairs a transaction ID with the list of controller jobs executed under it; the list starts empty
 * rather than null.
 */
using System.Collections.Generic;

namespace ElvoTor.RemoteController.DataModel
{
	public class ExecutedJobsInformation
	{
		public ExecutedJobsInformation()
		{
			TransactionID = "";
			Jobs = new List<ControllerJob>();
		}


		public string TransactionID { get; set; }
		public List<ControllerJob> Jobs { get; set; }

	}
}
