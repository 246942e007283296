/*
 * Brings local data in line with the controller through the controllers service. One method
 * fetches the keys that the controller reports as remotely updated for the current system. It
 * copies each changed timestamp onto the matching local electronic key and saves that key through
 * an update command. The two update methods ask the service to update the controller software or
 * its apt pack when needed. They turn the outcome into dialogs and return the service's result
 * unchanged.
 */
using ElvoTor.Commands.Updates;
using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.RemoteController.DataModel;
using ElvoTor.RestUtils;
using ElvoTor.Services.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace ElvoTor.Actions
{
    public partial class ControllerActions : Base.ActionsBase, Interfaces.IControllerActions
    {
        public async Task GetControllerElectronicKeysRemoteUpdatedInformation()
        {
            this.LogManager.LogRemote(A.G(1412062));
            // The request is scoped by the configured AA code and the current system's number. The
            // system's ID is read separately below for the local lookups.
            RestResult<List<KeyRemoteUpdatedInformation>> result = await ServiceLocator.Current.GetService<IControllersService>().GetRemoteUpdatedKeys(ConfigurationService.GetConfigurationAACode(), ProgramContext.Current.System.CurrentSystem.SystemNumber);
            this.LogManager.LogRemote(A.G(1412115) + result.StatusCode);
            // The status code is logged whatever the outcome. On a non-OK result no key is
            // touched.
            if (result.IsOK())
            {
                // An OK result with an empty list ends the method without resolving the electronic
                // keys service.
                if (result.Data.Count > 0)
                {
                    IElectronicKeysService electronicKeysService = ServiceLocator.Current.GetService<IElectronicKeysService>();
                    int idCurrentSystem = ProgramContext.Current.System.CurrentSystem.ID;
                    foreach (var updatedKey in result.Data)
                    {
                        // Keys are matched by group and UID within the current system. A reported
                        // key with no local match returns null and is skipped.
                        ElectronicKey electronicKey = electronicKeysService.GetElectronicKeyByCLIQOIdentity(idCurrentSystem, updatedKey.Group, updatedKey.UID);
                        // The key is written only when the controller's timestamp differs, so
                        // unchanged keys cause no update.
                        if (electronicKey != null && updatedKey.UpdatedDateTime != electronicKey.LastRemoteUpdate)
                        {
                            electronicKey.LastRemoteUpdate = updatedKey.UpdatedDateTime;
                            // A new command is created for every changed key, so each key is saved
                            // on its own.
                            new UpdateElectronicKeyCommand().Execute(electronicKey);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Example: with verbose set to false, NotNeeded returns without a dialog, Done shows the
        /// information text, and any other value shows the error text.
        /// </summary>
        public async Task<ControllerSoftwareUpdateResult> UpdateControllerSoftwareIfNeeded(bool verbose)
        {
            ControllerSoftwareUpdateResult result = await ServiceLocator.Current.GetService<IControllersService>().UpdateControllerSoftwareIfNeeded();
            // Verbose only controls the "not needed" notice. Success and failure are always shown,
            // and any result other than NotNeeded or Done counts as an error.
            if (result == ControllerSoftwareUpdateResult.NotNeeded)
            {
                if (verbose)
                    this.MessageDialogManager.ShowInformation(this.LanguageManager[A.G(1412190)]);
            }
            else if (result == ControllerSoftwareUpdateResult.Done)
            {
                this.MessageDialogManager.ShowInformation(this.LanguageManager[A.G(1412249)]);
            }
            else
            {
                this.MessageDialogManager.ShowError(this.LanguageManager[A.G(1412330)]);
            }
            return result;
        }

        public async Task<ControllerSoftwareUpdateResult> UpdateControllerAptPackIfNeeded()
        {
            // Unlike the software update, a failed result here shows no error dialog. The caller
            // sees it only through the returned value.
            ControllerSoftwareUpdateResult result = await ServiceLocator.Current.GetService<IControllersService>().UpdateControllerAptPackIfNeeded();
            // Only Done produces a dialog. Every other result is returned silently.
            if (result == ControllerSoftwareUpdateResult.NotNeeded)
            {
                return result;
            }
            else if (result == ControllerSoftwareUpdateResult.Done)
            {
                this.MessageDialogManager.ShowInformation(this.LanguageManager[A.G(1412399)]);
            }
            return result;
        }
    }
}
