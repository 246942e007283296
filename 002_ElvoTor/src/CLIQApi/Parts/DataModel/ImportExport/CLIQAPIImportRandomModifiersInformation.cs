using System.Collections.Generic;
using ElvoTor.Utils.Security;

namespace ElvoTor.CLIQApi.Parts.DataModel.ImportExport
{
	/// <summary>
	/// Files has a private setter; callers fill the list created here and cannot replace it.
	/// </summary>
	public class CLIQAPIImportRandomModifiersInformation
	{
		public CLIQAPIImportRandomModifiersInformation()
		{
			this.Files = new List<CLIQAPIImportRandomModifiersFileInfo>();
		}

		/// <summary>
		/// Gets or sets the files
		/// </summary>
		public List<CLIQAPIImportRandomModifiersFileInfo> Files { get; private set; }
	}



	public class CLIQAPIImportRandomModifiersFileInfo
	{
		public CLIQAPIImportRandomModifiersFileInfo()
		{
			// FileKeys starts empty and can only be added to, not replaced.
			this.FileKeys = new List<ProtectedBytes>();
		}

		/// <summary>
		/// Gets or sets the file random key
		/// </summary>
		public ProtectedBytes FileRandomKey { get; set; }


		/// <summary>
		/// Gets or sets the MAC result
		/// </summary>
		public ProtectedBytes MAC { get; set; }

		/// <summary>
		/// Gets or sets the file keys
		/// </summary>
		public List<ProtectedBytes> FileKeys { get; private set; }
	}
}
