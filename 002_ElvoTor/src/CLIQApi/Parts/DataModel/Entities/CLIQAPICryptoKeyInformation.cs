using ElvoTor.Utils.Security;

namespace ElvoTor.CLIQApi.Parts.DataModel.Entities
{
	/// <summary>
	/// Database encryption key of one file, as the system key that read it from the lock gave it.
	/// </summary>
	public class CLIQAPICryptoKeyInformation
	{
		/// <summary>
		/// Gets or sets the system key ID
		/// </summary>
		public int IDSystemKey { get; set; }

		/// <summary>
		/// Gets or sets the file ID
		/// </summary>
		public int IDFile { get; set; }

		/// <summary>
		/// Gets or sets the key
		/// </summary>
		public ProtectedBytes Key { get; set; }
	}
}
