namespace ElvoTor.CLIQApi.Parts.DataModel.ImportExport
{
	/// <summary>
	/// KPWS, KPWO and KPWI information of an import file
	/// </summary>
	public class CLIQAPIImportKPWDInformation
	{
	}
}
