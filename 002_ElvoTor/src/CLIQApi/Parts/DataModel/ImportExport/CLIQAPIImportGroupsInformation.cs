using System.Collections.Generic;

using ElvoTor.CLIQApi.Types;
using ElvoTor.Utils.Security;

namespace ElvoTor.CLIQApi.Parts.DataModel.ImportExport
{
	/// <summary>
	/// The groups list starts empty, never null, so callers can add to it directly.
	/// </summary>
	public class CLIQAPIImportGroupsInformation
	{
		public CLIQAPIImportGroupsInformation()
		{
			this.Groups = new List<CLIQAPIImportGroupInformation>();
		}

		/// <summary>
		/// Gets or sets the groups section
		/// </summary>
		public List<CLIQAPIImportGroupInformation> Groups { get; set; }


		/// <summary>
		/// Gets or sets the encrypted rnd section (for encryption)
		/// </summary>
		public ProtectedBytes encryptedRND { get; set; }		
	}

	public class CLIQAPIImportGroupInformation
	{
		public CLIQAPIImportGroupInformation()
		{
			// These defaults mark a group not yet read from the import: empty MKS, no FCode and
			// group -1.
			this.MKS = "";
			this.FCode = CLIQAPIFCode.None;
			this.GR = -1;
		}

		/// <summary>
		/// Gets or sets the MKS
		/// </summary>
		public string MKS { get; set; }


		/// <summary>
		/// Gets or sets the FCode
		/// </summary>
		public CLIQAPIFCode FCode { get; set; }


		/// <summary>
		/// Gets or sets the Group
		/// </summary>
		public int GR { get; set; }


		/// <summary>
		/// Gets or sets the encrypted SID
		/// </summary>
		public ProtectedBytes EncryptedSID { get; set; }


		/// <summary>
		/// Gets or sets the encrypted KGR
		/// </summary>
		public ProtectedBytes EncryptedKGR { get; set; }


		
	}
}
