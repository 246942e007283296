namespace ElvoTor.CLIQApi.Parts.DataModel.ImportExport
{
	/// <summary>
	/// System keys information of an import file
	/// </summary>
	public class CLIQAPIImportSystemKeysInformation
	{
	}
}
