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
        public async Task<bool> CleanRemoteControllerJobs()
        {
            this.LogManager.LogRemote(A.G(1411622));
            IControllersService controllersService = ServiceLocator.Current.GetService<IControllersService>();
            IDynamicKeyJobsService dynamicKeyJobsService = ServiceLocator.Current.GetService<IDynamicKeyJobsService>();

            // Used only for its count in the summary message.
            ObservableCollection<ControllerJob> controllerJobs = await ReceiveJobsFromController(true);

            RestResult<List<ControllerJobStatusInformation>> jobStatusesFromController = await controllersService.GetJobStatusesFromController();

            List<Job> jobsToSend = new List<Job>();

            List<DynamicKeyJob> spareJobs = dynamicKeyJobsService.GetDynamicKeyJobsInControllerBySystem(ProgramContext.Current.System.CurrentSystem.ID);
            for (int i = 0; i < spareJobs.Count; i++)
            {
                // A local spare job matches a controller status by job type and key ID. Matched
                // statuses are removed, so after the loop only controller jobs with no local
                // counterpart remain. Unmatched spare jobs are queued for resending. If two spare
                // jobs share a type and key, the first removes every matching status and the
                // second is queued.
                if (jobStatusesFromController.Data.Any(x => x.JobType == spareJobs[i].JobType && x.IDKey == spareJobs[i].KeyID))
                    jobStatusesFromController.Data.RemoveAll(x => x.JobType == spareJobs[i].JobType && x.IDKey == spareJobs[i].KeyID);
                else
                    jobsToSend.Add(spareJobs[i]);
            }

            // Example: the controller reports 5 statuses and 3 match spare jobs, so 2 are deleted.
            // With 4 spare jobs, the 1 unmatched one is resent.
            List<int> jobsToDelete = new List<int>();
            if (jobStatusesFromController.Data.Count > 0)
            {
                foreach (ControllerJobStatusInformation jobStatus in jobStatusesFromController.Data)
                    jobsToDelete.Add(jobStatus.IDJob);

                this.LogManager.LogRemote(A.G(1411677));
                // Deletion runs before resending, and each call is made only when its list is
                // non-empty.
                RestResult<List<int>> result = await controllersService.DeleteJobsFromController(jobsToDelete);
            }

            if (jobsToSend.Count > 0)
            {
                this.LogManager.LogRemote(A.G(1411758));
                RestResult<bool> result = await controllersService.SendJobsToController(this.ApplicationManager.GetConfigurationAACode(), ProgramContext.Current.System.CurrentSystem.SystemNumber, jobsToSend);
            }
            string message = this.LanguageManager[A.G(1411827)] + Environment.NewLine;
            if (controllerJobs.Count > 0)
                message += Environment.NewLine + string.Format(this.LanguageManager[A.G(1411894)], controllerJobs.Count.ToString());
            // After the matching loop, this count is the number of jobs sent for deletion.
            if (jobStatusesFromController.Data.Count > 0)
                message += Environment.NewLine + string.Format(this.LanguageManager[A.G(1411943)], jobStatusesFromController.Data.Count.ToString());
            if (jobsToSend.Count > 0)
                message += Environment.NewLine + string.Format(this.LanguageManager[A.G(1411988)], jobsToSend.Count.ToString());
            this.LogManager.LogRemote(A.G(1412027));
            this.MessageDialogManager.ShowInformation(message);

            return true;
        }

        public async Task GetControllerElectronicKeysRemoteUpdatedInformation()
        {
            this.LogManager.LogRemote(A.G(1412062));
            RestResult<List<KeyRemoteUpdatedInformation>> result = await ServiceLocator.Current.GetService<IControllersService>().GetRemoteUpdatedKeys(this.ApplicationManager.GetConfigurationAACode(), ProgramContext.Current.System.CurrentSystem.SystemNumber);
            this.LogManager.LogRemote(A.G(1412115) + result.StatusCode);
            // The status code is logged whatever the outcome. On a non-OK result no key is
            // touched.
            if (result.IsOK())
            {
                if (result.Data.Count > 0)
                {
                    IElectronicKeysService electronicKeysService = ServiceLocator.Current.GetService<IElectronicKeysService>();
                    int idCurrentSystem = ProgramContext.Current.System.CurrentSystem.ID;
                    foreach (var updatedKey in result.Data)
                    {
                        ElectronicKey electronicKey = electronicKeysService.GetElectronicKeyByCLIQOIdentity(idCurrentSystem, updatedKey.Group, updatedKey.UID);
                        // The key is written only when the controller's timestamp differs, so
                        // unchanged keys cause no update.
                        if (updatedKey.UpdatedDateTime != electronicKey.LastRemoteUpdate)
                        {
                            electronicKey.LastRemoteUpdate = updatedKey.UpdatedDateTime;
                            new UpdateElectronicKeyCommand().Execute(electronicKey);
                        }
                    }
                }
            }
        }

        public async Task<bool> GetRevalidableKeyStatusFromController()
        {
            // Below configuration version 25 nothing is sent and the method reports success.
            if (ProgramContext.Current.System.CurrentSystem.CurrentConfiguration.Version >= 25)
            {
                IControllersService controllersService = ServiceLocator.Current.GetService<IControllersService>();
                List<RevalidableElectronicKey> revalidableElectronicKeys = new List<RevalidableElectronicKey>();
                // The list is sent empty, so the result shows only whether the controller accepted
                // the request.
                RestResult<bool> result = await controllersService.SendJobsToController(this.ApplicationManager.GetConfigurationAACode(), ProgramContext.Current.System.CurrentSystem.SystemNumber, revalidableElectronicKeys);
                return result.IsOK();
            }

            return true;
        }

        public async Task<ControllerSoftwareUpdateResult> UpdateControllerSoftware(bool verbose)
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

        public async Task<ControllerSoftwareUpdateResult> UpdateControllerAptPack()
        {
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
