using ElvoTor.FileFormats.DataModel;
using ElvoTor.Managers.Parameters.DataModel;

namespace ElvoTor.Parameters.MigrateImportRestore
{
    /// <summary>
    /// Opens the import report view with the issues of an import.
    /// </summary>
    public class ShowImportReportIssuesParameter : ParameterBase
    {
        public ShowImportReportIssuesParameter(FileFormatsImportIssues issues)
        {
            Issues = issues;
        }

        public FileFormatsImportIssues Issues { get; private set; }
    }
}
