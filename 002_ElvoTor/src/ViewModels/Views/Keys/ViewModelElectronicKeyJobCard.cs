using ElvoTor.Actions.Interfaces;
using ElvoTor.DataModel;
using ElvoTor.DataModel.Base;
using ElvoTor.Managers.Views.Commands.CommandsParameters;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.Jobs;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Bases;
using System;
using System.Windows.Input;

namespace ElvoTor.ViewModels.Views.Keys
{
    /// <summary>
    /// Card of a setting of an electronic key that reaches the key as a job: the setting is saved
    /// through the electronic keys service and a validity or schedule job is planned for it.
    /// </summary>
    public abstract class ViewModelElectronicKeyJobCard : ViewModelBase
    {
        #region Splash Methods
        public override void DeferredConstructor()
        {
            CloseViewCommandParams = new CloseViewCommandParams(ViewID);
            CloseVisible = true;
        }
        #endregion

        #region UI Binding Methods
        public ElectronicKey ElectronicKey { get; protected set; }

        public ICommand SaveCommand { get; protected set; }
        #endregion

        #region Protected Methods
        /// <summary>
        /// Applies the edits to the key and saves it. A job of the reason is planned with the
        /// key's values from before the edits, unless one still waits to be sent to a controller:
        /// that one already holds them.
        /// </summary>
        protected void Save(JobReason reason, JobExtraData original, Action apply)
        {
            JobType type = reason == JobReason.UpdateSchedule ? JobType.Schedule : JobType.Validity;
            Job waiting = ServiceLocator.Current.GetService<IDynamicKeyJobsService>().GetDynamicKeyJob(ElectronicKey.IDSystem, ElectronicKey.ID, type, reason);
            byte[] extraData = original.Serialize();

            apply();
            ServiceLocator.Current.GetService<IElectronicKeysService>().UpdateElectronicKey(ElectronicKey);

            if (waiting == null || waiting.Status == JobStatus.SentToController)
            {
                IJobActions jobActions = ServiceLocator.Current.GetService<IJobActions>();

                if (type == JobType.Schedule)
                {
                    jobActions.CreateElectronicKeyUpdateScheduleJob(ElectronicKey, type, reason, extraData);
                }
                else
                {
                    jobActions.CreateElectronicKeyUpdateValidityJob(ElectronicKey, type, reason, extraData);
                }
            }

            ViewManager.CloseView(ViewID);
        }
        #endregion
    }
}
