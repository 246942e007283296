namespace ElvoTor.FileFormats.Backup.DataParts.Sections
{
	/// <summary>
	/// One random modifier of a system in a backup.
	/// </summary>
	public class MBSectionAESRandomModifier
	{
		public MBSectionAESRandomModifier()
		{
			KeyModifier = "";
			MAC = "";
		}

		public int IDFile { get; set; }
		public string KeyModifier { get; set; }
		public string MAC { get; set; }
	}
}
