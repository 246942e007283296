namespace ElvoTor.CLIQApi.Parts.DataModel.ImportExport
{
	/// <summary>
	/// Header of an import file
	/// </summary>
	public class CLIQAPIImportHeader
	{
	}
}
