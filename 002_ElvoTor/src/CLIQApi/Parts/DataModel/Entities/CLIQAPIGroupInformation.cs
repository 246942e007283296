using ElvoTor.CLIQApi.Types;
using ElvoTor.Utils.Security;

namespace ElvoTor.CLIQApi.Parts.DataModel.Entities
{
	/// <summary>
	/// Secrets of one group of a system: its SID and its group key.
	/// </summary>
	public class CLIQAPIGroupInformation
	{
		/// <summary>
		/// Gets or sets the system ID
		/// </summary>
		public int IDSystem { get; set; }

		/// <summary>
		/// Gets or sets the FCode
		/// </summary>
		public CLIQAPIFCode FCode { get; set; }

		/// <summary>
		/// Gets or sets the group
		/// </summary>
		public int Group { get; set; }

		/// <summary>
		/// Gets or sets the SID
		/// </summary>
		public ProtectedBytes SID { get; set; }

		/// <summary>
		/// Gets or sets the group key
		/// </summary>
		public ProtectedBytes KGR { get; set; }
	}
}
