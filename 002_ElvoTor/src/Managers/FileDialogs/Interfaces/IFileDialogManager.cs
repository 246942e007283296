namespace ElvoTor.Managers.FileDialogs.Interfaces
{
    using System;
    using ElvoTor.Managers.Base;

    /// <summary>
    /// Definition of the file dialogs Manager. Each method shows a modal file dialog and returns
    /// the file chosen, or null when the user cancels.
    /// </summary>
    public interface IFileDialogManager : IManagerBase, IDisposable
    {
        string ShowA2BOpenDialog();
        string ShowELSOpenDialog();
        string ShowELSorXMLOpenDialog();
        string ShowCSVOpenDialog();
        string ShowLicenseOpenDialog();
        string ShowSMBOpenDialog(string initialDirectory);
        string ShowFMBOpenDialog(string initialDirectory);
        string ShowSMBOrFMBOpenDialog(string initialDirectory);
        string ShowSaveSMBDialog(string filePath);
        string ShowSaveFMBDialog(string filePath);
        string ShowSaveXMLDialog(string filePath);
        string ShowSaveConfigFileDialog(string filePath);
        string ShowSaveUsbTraceFileDialog(string filePath);
        string SaveCSVDialog(string filePath);
    }
}
