/*
 * Shows the program's WPF open and save file dialogs and returns the chosen path, or null when the
 * user cancels. Each public method only picks a filter, plus a default extension for saves, and
 * passes it to ShowOpenDialog or ShowSaveDialog. ShowOpenDialog requires the chosen file to exist
 * and starts in the given folder only if that folder exists. ShowSaveDialog asks before
 * overwriting and pre-fills the name and folder from a suggested path.
 */
namespace ElvoTor.Managers.FileDialogs
{
    using System.IO;
    using ElvoTor.Managers.Base;
    using ElvoTor.Managers.FileDialogs.Interfaces;
    using Microsoft.Win32;

    /// <summary>
    /// Shows the program's open and save file dialogs, each filtered to the kind of file asked for.
    /// </summary>
    public class FileDialogManager : ManagerBase, IFileDialogManager
    {
        #region Constants
        /// <summary>
        /// Each filter is a pair of description and pattern, separated by "|". Several patterns in
        /// one entry are separated by ";".
        /// </summary>
        private const string A2BFilter = "A2B (*.a2b)|*.a2b";
        private const string ELSFilter = "ELS (*.els)|*.els";
        private const string XMLFilter = "XML (*.xml)|*.xml";
        private const string CSVFilter = "CSV (*.csv)|*.csv";
        private const string SMBFilter = "SMB (*.smb)|*.smb";
        private const string FMBFilter = "FMB (*.fmb)|*.fmb";
        private const string AllFilesFilter = "*.*|*.*";
        #endregion

        #region Public Methods
        public string ShowA2BOpenDialog()
        {
            return ShowOpenDialog(A2BFilter, null);
        }

        public string ShowELSOpenDialog()
        {
            return ShowOpenDialog(ELSFilter, null);
        }

        public string ShowELSorXMLOpenDialog()
        {
            // The first entry matches both extensions and is selected by default, and the next two
            // entries let the user narrow to one type.
            return ShowOpenDialog("ELS, XML (*.els, *.xml)|*.els;*.xml|" + ELSFilter + "|" + XMLFilter, null);
        }

        public string ShowCSVOpenDialog()
        {
            return ShowOpenDialog(CSVFilter, null);
        }

        public string ShowLicenseOpenDialog()
        {
            return ShowOpenDialog(AllFilesFilter, null);
        }

        public string ShowSMBOpenDialog(string initialDirectory)
        {
            return ShowOpenDialog(SMBFilter, initialDirectory);
        }

        public string ShowFMBOpenDialog(string initialDirectory)
        {
            return ShowOpenDialog(FMBFilter, initialDirectory);
        }

        public string ShowSMBOrFMBOpenDialog(string initialDirectory)
        {
            // This follows the same layout as the ELS/XML filter, with the combined entry first
            // and then each type alone.
            return ShowOpenDialog("SMB, FMB (*.smb, *.fmb)|*.smb;*.fmb|" + SMBFilter + "|" + FMBFilter, initialDirectory);
        }

        public string ShowSaveSMBDialog(string filePath)
        {
            return ShowSaveDialog(SMBFilter, ".smb", filePath);
        }

        public string ShowSaveFMBDialog(string filePath)
        {
            return ShowSaveDialog(FMBFilter, ".fmb", filePath);
        }

        public string ShowSaveXMLDialog(string filePath)
        {
            return ShowSaveDialog(XMLFilter, ".xml", filePath);
        }

        public string ShowSaveConfigFileDialog(string filePath)
        {
            // With a null default extension, a name typed without an extension is returned as
            // typed.
            return ShowSaveDialog(AllFilesFilter, null, filePath);
        }

        public string ShowSaveUsbTraceFileDialog(string filePath)
        {
            return ShowSaveDialog("H (*.h)|*.h", ".h", filePath);
        }

        public string SaveCSVDialog(string filePath)
        {
            return ShowSaveDialog(CSVFilter, ".csv", filePath);
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Shows an open dialog for an existing file.
        /// </summary>
        private string ShowOpenDialog(string filter, string initialDirectory)
        {
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Filter = filter;
            // Requiring the file to exist means a returned path named a file that existed when the
            // dialog closed.
            dialog.CheckFileExists = true;

            // A null, empty or missing folder is ignored, and the dialog opens in its own default
            // location.
            if (!string.IsNullOrEmpty(initialDirectory) && Directory.Exists(initialDirectory))
            {
                dialog.InitialDirectory = initialDirectory;
            }

            // ShowDialog returns a bool?, so comparing with true turns both false and null into a
            // null result.
            return dialog.ShowDialog() == true ? dialog.FileName : null;
        }

        /// <summary>
        /// Shows a save dialog proposing the folder and name of the file path given.
        /// </summary>
        private string ShowSaveDialog(string filter, string defaultExtension, string filePath)
        {
            SaveFileDialog dialog = new SaveFileDialog();
            dialog.Filter = filter;
            dialog.DefaultExt = defaultExtension;
            dialog.OverwritePrompt = true;

            if (!string.IsNullOrEmpty(filePath))
            {
                // For example, "C:\data\plan.smb" pre-fills the name "plan.smb" and opens in
                // "C:\data" if that folder exists. A bare name such as "plan.smb" has an empty
                // directory, so only the name is set.
                dialog.FileName = Path.GetFileName(filePath);

                string directory = Path.GetDirectoryName(filePath);

                if (Directory.Exists(directory))
                {
                    dialog.InitialDirectory = directory;
                }
            }

            // As with the open dialog, a cancel gives null, and otherwise the full path chosen in
            // the dialog is returned.
            return dialog.ShowDialog() == true ? dialog.FileName : null;
        }
        #endregion
    }
}
