using ElvoTor.CLIQApi.Types;
using ElvoTor.Utils.Security;

namespace ElvoTor.CLIQApi.Parts.DataModel.Entities
{
	/// <summary>
	/// A system key of a system with its identity and all its secrets.
	/// </summary>
	public class CLIQAPISystemKeyInformationExtended
	{
		/// <summary>
		/// Gets or sets the system ID
		/// </summary>
		public int IDSystem { get; set; }

		/// <summary>
		/// Gets or sets the system key ID
		/// </summary>
		public int IDSystemKey { get; set; }

		/// <summary>
		/// Gets or sets the FCode
		/// </summary>
		public CLIQAPIFCode FCode { get; set; }

		/// <summary>
		/// Gets or sets the group
		/// </summary>
		public int Group { get; set; }

		/// <summary>
		/// Gets or sets the UID
		/// </summary>
		public int UID { get; set; }

		/// <summary>
		/// Gets or sets the status
		/// </summary>
		public CLIQAPISystemKeyStatus Status { get; set; }

		/// <summary>
		/// Gets or sets the KSWID
		/// </summary>
		public ProtectedBytes Kswid { get; set; }

		/// <summary>
		/// Gets or sets the KSWID password
		/// </summary>
		public ProtectedBytes KSWIDPWD { get; set; }

		/// <summary>
		/// Gets or sets the PIN
		/// </summary>
		public ProtectedBytes PIN { get; set; }

		/// <summary>
		/// Gets or sets the PUK
		/// </summary>
		public ProtectedBytes PUK { get; set; }

		/// <summary>
		/// Gets or sets the update key
		/// </summary>
		public ProtectedBytes KUpdate { get; set; }
	}
}
