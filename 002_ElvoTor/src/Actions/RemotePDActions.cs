/*
 * Handles user actions on a remote PD: opening its card and context menu dialogs, switching its
 * active status, and exporting a configuration file or a USB trace file to a path the user picks
 * in a save dialog. Both exports start the dialog in the My Documents folder. The config file's
 * suggested name and its content are the same string, built by GetConfigurationCode from the
 * current configuration's AACode, the current system number, a type code and the PD's CLIQ group
 * and UID. The config file is written by a callback run through the progress view, while the USB
 * trace file is produced by the CLIQ API service.
 */
using ElvoTor.CLIQApi.Interfaces;
using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.DataModel.SubModel.RemotePDs;
using ElvoTor.Managers.MessageDialogs.Types;
using System;
using ElvoTor.Services.Interfaces;
using ElvoTor.UIModel.ViewProgressTasks;
using ElvoTor.Actions.Base;
using ElvoTor.Actions.Interfaces;
using ElvoTor.Views.Remote;
using ElvoTor.Managers.Locations;
using ElvoTor.Managers.Locations.Interfaces;
using System.IO;
using ElvoTor.Managers.FileDialogs.Interfaces;
using System.Threading.Tasks;
using ElvoTor.Types.RemotePDs;
using System.Text;

namespace ElvoTor.Actions
{
    public class RemotePDActions : ActionsBase, IRemotePDActions

    {
        public RemotePDActions()
        {

                       
        }

        public void ShowCard()
        {
   
            LogManager.LogTechnical("Load remote pd card");

            ViewManager.ShowViewDialog<ViewRemotePDCard>("ViewRemotePDCard");

        }

        public void ShowContextMenu()
        {
            LogManager.LogTechnical("Load ContextMenuRemotePD card");

            ViewManager.ShowViewDialog<ViewContextMenuRemotePD>("ViewContextMenuRemotePD");
        }

        /// <summary>
        /// Returns false when the user cancels the dialog (null or empty path) or when any step
        /// throws, after logging the error and showing a message. Returns true once the write has
        /// been handed to the progress view.
        /// </summary>
        public async Task<bool> GenerateConfigFile(RemotePD remotePD)
        {
            var progressViewActions = ServiceLocator.Current.GetService<IProgressViewActions>();

            try
            {
                var myDocumentsFolderLocation = ServiceLocator.Current.GetService<ILocationManager>().GetMyDocumentsLocation();

                // The suggested file name is the configuration code. For example, AACode 12,
                // system 5, a WallPD, group 3 and UID 7 give "12_5_38_3_7_h".
                var fileLocation = ServiceLocator.Current.GetService<IFileDialogManager>().ShowSaveConfigFileDialog(Path.Combine(myDocumentsFolderLocation, GetConfigurationCode(remotePD)));

                if (String.IsNullOrEmpty(fileLocation))
                {
                    return false;
                }

                LogManager.LogRemote(" Create config file ");

                progressViewActions.ShowProgressView(ViewProgressTaskIDs.GenerateConfigFile,
                   LanguageManager["PleaseWait"], false, LanguageManager["CreatingConfigFile"], () => GenerateConfigFileCallback(remotePD, fileLocation),true);

                return true;
            }
            catch (Exception e)
            {
                LogManager.LogException(e);

                LogManager.LogRemote(" Create config file Error");

                MessageDialogManager.ShowError(LanguageManager["RemotePD_ConfigFile_Error"]);

                return false;
            }
        }

        private async void GenerateConfigFileCallback(RemotePD remotePD, string filepath)
        {
            // Rebuilds the code from the current state and writes it as the whole file text,
            // replacing any existing file at that path.
            File.WriteAllText(filepath, GetConfigurationCode(remotePD));
        }


        /// <summary>
        /// Only deactivation asks for confirmation. Any status other than Active is set to Active
        /// without a question. Only the in-memory Status is changed here.
        /// </summary>
        public void SwitchActive(RemotePD remotePD)
        {
            if (remotePD.Status == RemotePDStatus.Active)
            {
                if (MessageDialogManager.ShowInformation_No_Yes(LanguageManager["DeactivateRemotePD_Question"]) != MessageDialogButtonType.Yes)
                    return;

                remotePD.Status = RemotePDStatus.Inactive;
                               
                MessageDialogManager.ShowInformation(LanguageManager["RemotePD_DeactivateRemotePD_Information"]);
            }
            else
            {
                remotePD.Status = RemotePDStatus.Active;

                MessageDialogManager.ShowInformation(LanguageManager["RemotePD_ActivateRemotePD_Information"]);
            }
        }

        /// <summary>
        /// If the API call returns false, the method ends without telling the user. Exceptions are
        /// not caught here.
        /// </summary>
        public void GenerateUSBTraceFile(RemotePD remotePD)
        {
            LogManager.LogRemote("Generate USB trace file");

            var myDocumentsFolderLocation = ServiceLocator.Current.GetService<ILocationManager>().GetMyDocumentsLocation();

            var fileLocation = ServiceLocator.Current.GetService<IFileDialogManager>().ShowSaveUsbTraceFileDialog(Path.Combine(myDocumentsFolderLocation, "usbtrace_smppl.h"));

            if (String.IsNullOrEmpty(fileLocation))
            {
                return;
            }

            if(ServiceLocator.Current.GetService<ICLIQAPIRemotePD>().GenerateRemotePDUSBTraceFile(remotePD,fileLocation))
            {
                MessageDialogManager.ShowInformation(LanguageManager["UsbTraceFileCreated_Information"]);

                LogManager.LogRemote("Generate USB trace file ends OK");
            }
        }


        /// <summary>
        /// Joins five values with underscores and ends with "_h". An empty group or UID still keeps
        /// its separators, giving for example "12_5_38__7_h".
        /// </summary>
        private string GetConfigurationCode(RemotePD remotePD)
        {                
            StringBuilder sb = new StringBuilder();

            sb.Append((int)ServiceLocator.Current.GetService<IConfigurationActions>().GetConfiguration().AACode.Value);
            sb.Append("_");
            sb.Append(ProgramContext.Current.System.CurrentSystem.SystemNumber);
            sb.Append("_");
            sb.Append(SetTypeOfRemotePDMemoryMap(remotePD.Type));
            sb.Append("_");
            sb.Append(remotePD.CLIQGroup);                               
            sb.Append("_");
            sb.Append(remotePD.CLIQUID);                                       
            sb.Append("_h");

            return sb.ToString();
        }

        /// <summary>
        /// Any type other than WallPD or MobilePD maps to "0".
        /// </summary>
        private string SetTypeOfRemotePDMemoryMap(RemotePDType remotePDType)
        {
            // wallpd = 38 and mobilepd = 39
            switch (remotePDType)
            {
                case RemotePDType.WallPD:
                    return 38.ToString();
                case RemotePDType.MobilePD:
                    return 39.ToString();
                default:
                    return "0";
            }
        }


    }
}
