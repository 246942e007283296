using ElvoTor.CLIQApi.Types;

namespace ElvoTor.CLIQApi.Parts.DataModel.ImportExport
{
	/// <summary>
	/// No constructor sets the sections, so every nested section is null until the import fills it.
	/// </summary>
	public class CLIQAPIImportInformation
	{
		/// <summary>
		/// Gets or sets the AA company
		/// </summary>
		public CLIQAPIAACompany AACompany { get; set; }


		/// <summary>
		/// Gets or sets the encryption method
		/// </summary>
		public CLIQAPIEncryptionMethod EncryptionMethod { get; set; }


		/// <summary>
		/// Gets or sets the header information
		/// </summary>
		public CLIQAPIImportHeader Header { get; set; }


		/// <summary>
		/// Gets or sets the KPWS, KPWO and KPWI information
		/// </summary>
		public CLIQAPIImportKPWDInformation KPWDInformation { get; set; }


		/// <summary>
		/// Gets or sets the encryption method text
		/// </summary>
		public string EncryptionMethodText { get; set; }


		/// <summary>
		/// Gets or sets the systems information
		/// </summary>
		public CLIQAPIImportSystemInformation SystemInformation { get; set; }


		/// <summary>
		/// Gets or sets the key groups information
		/// </summary>
		public CLIQAPIImportGroupsInformation GroupsInformation { get; set; }


		/// <summary>
		/// Gets or sets the system keys information
		/// </summary>
		public CLIQAPIImportSystemKeysInformation SystemKeysInformation { get; set; }


		/// <summary>
		/// Gets or sets the random modifiers information
		/// </summary>
		public CLIQAPIImportRandomModifiersInformation RandomModifiersInformation { get; set; }
	}
}
