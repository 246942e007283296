namespace ElvoTor.CLIQApi.Parts.DataModel.ImportExport
{
	/// <summary>
	/// Systems information of an import file
	/// </summary>
	public class CLIQAPIImportSystemInformation
	{
	}
}
