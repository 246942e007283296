using ElvoTor.Utils.Security;

namespace ElvoTor.CLIQApi.Parts.DataModel.Entities
{
	/// <summary>
	/// Random modifier of one database encryption file, with the MAC that checks it.
	/// </summary>
	public class CLIQAPIRandomModifierInformation
	{
		/// <summary>
		/// Gets or sets the file ID
		/// </summary>
		public int IDFile { get; set; }

		/// <summary>
		/// Gets or sets the key modifier
		/// </summary>
		public ProtectedBytes KeyModifier { get; set; }

		/// <summary>
		/// Gets or sets the MAC
		/// </summary>
		public ProtectedBytes MAC { get; set; }
	}
}
