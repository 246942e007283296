using System.Collections.ObjectModel;

namespace ElvoTor.FileFormats.DataModel
{
    /// <summary>
    /// Outcome of an import: the elements imported and the issues found.
    /// </summary>
    public class FileFormatsImportIssues
    {
        #region Constructor

        public FileFormatsImportIssues()
        {
            Issues = new ObservableCollection<FileFormatsImportIssue>();
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Elements skipped.
        /// </summary>
        public ObservableCollection<FileFormatsImportIssue> Issues { get; set; }

        /// <summary>
        /// Number of elements imported.
        /// </summary>
        public int ImportedCount { get; set; }

        #endregion
    }
}
