namespace ElvoTor.FileFormats.Backup.DataParts.Sections
{
	/// <summary>
	/// One crypto key of a system key in a backup.
	/// </summary>
	public class MBSectionAESCryptoKey
	{
		public MBSectionAESCryptoKey()
		{
			Key = "";
		}

		public int IDSystemKey { get; set; }
		public int IDFile { get; set; }
		public string Key { get; set; }
	}
}
