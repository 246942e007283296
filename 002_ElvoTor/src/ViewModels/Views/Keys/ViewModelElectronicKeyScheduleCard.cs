using ElvoTor.CLIQApi.Utils;
using ElvoTor.DataModel;
using ElvoTor.DataModel.Lists.KeyList;
using ElvoTor.DataModel.SubModel.Schedules;
using ElvoTor.Managers.ViewModels.Interfaces;
using ElvoTor.Parameters.KeySchedules;
using ElvoTor.Parameters.Keys;
using ElvoTor.Types.Jobs;
using ElvoTor.Types.Schedules;
using ElvoTor.Utils.Commands;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Fragments.Schedule;

namespace ElvoTor.ViewModels.Views.Keys
{
    /// <summary>
    /// Schedule card of the electronic key of the ShowKeyScheduleCardParameter: the schedule
    /// editor works on a copy of the key's schedule; a save gives the key the edited schedule,
    /// plans a schedule job and leaves the ScheduleUpdatedParameter its action waits for.
    /// </summary>
    public class ViewModelElectronicKeyScheduleCard : ViewModelElectronicKeyJobCard
    {
        #region Splash Methods
        public override void DeferredConstructor()
        {
            base.DeferredConstructor();
            KeyListItemElectronicKeyAdapter element = ParameterManager.GetParameter<ShowKeyScheduleCardParameter>().KeyListItemElectronicKeyAdapter;
            ElectronicKey = element.UnderlyingElectronicKey;

            bool allowAdvancedSchedule = new CLIQFirmwareUtils().SupportsAdvancedSchedule(ElectronicKey.ASICVersion, ElectronicKey.FirmwareVersion);
            ParameterManager.AddParameter(new SetupKeyScheduleParameter(KeyScheduleDesignMode.Key, allowAdvancedSchedule, ElectronicKey.ScheduleMode, CopySchedule(ElectronicKey.ScheduleMode, ElectronicKey.ScheduleData)));
            Schedule = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelFragmentSchedule>(ViewID);

            SaveCommand = new RelayCommand(OnSaveCommand);
        }

        public override void Dispose()
        {
            Schedule.Dispose();
            base.Dispose();
        }
        #endregion

        #region UI Binding Methods
        /// <summary>
        /// The schedule editor.
        /// </summary>
        public ViewModelFragmentSchedule Schedule { get; private set; }
        #endregion

        #region Private Methods
        /// <summary>
        /// A copy of the schedule of its mode; an empty one when there is none.
        /// </summary>
        internal static object CopySchedule(KeyScheduleMode scheduleMode, object scheduleData)
        {
            if (scheduleMode == KeyScheduleMode.Standard)
            {
                return (scheduleData as KeyStandardSchedule)?.CloneEntity() ?? new KeyStandardSchedule();
            }

            return (scheduleData as KeyAdvancedSchedule)?.CloneEntity() ?? new KeyAdvancedSchedule();
        }

        private void OnSaveCommand(object parameter)
        {
            ElectronicKey original = ElectronicKey.CloneEntity();
            original.ScheduleData = CopySchedule(original.ScheduleMode, original.ScheduleData);

            Save(JobReason.UpdateSchedule, new JobExtraDataOriginalSchedule(original), () =>
            {
                ElectronicKey.ScheduleMode = Schedule.ScheduleMode;
                ElectronicKey.ScheduleData = Schedule.ScheduleData;
            });

            ParameterManager.AddParameter(new ScheduleUpdatedParameter());
        }
        #endregion
    }
}
