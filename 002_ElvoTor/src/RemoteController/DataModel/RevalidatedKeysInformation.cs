/*
 * Transaction ID with a growable list of revalidated keys; both start empty rather than null.
 */
using System.Collections.Generic;

namespace ElvoTor.RemoteController.DataModel
{
	public class RevalidatedKeysInformation
	{
		public RevalidatedKeysInformation()
		{
			TransactionID = "";
			RevalidatedKeys = new List<RevalidatedKey>();
		}


		public string TransactionID { get; set; }
		public List<RevalidatedKey> RevalidatedKeys { get; set; }

	}
}
