using ElvoTor.DataModel;
using ElvoTor.DataModel.SubModel.Validity;
using ElvoTor.Parameters.Cards;
using ElvoTor.Types.Jobs;
using ElvoTor.Utils.Commands;
using System;

namespace ElvoTor.ViewModels.Views.Keys
{
    /// <summary>
    /// Time synchronization card of the electronic key of the ShowCardParameter: the daylight
    /// saving time dates its clock follows, with its last time updates; saved with a validity job,
    /// which brings the key up to date at its next remote update.
    /// </summary>
    public class ViewModelElectronicKeySyncTimeCard : ViewModelElectronicKeyJobCard
    {
        #region Splash Methods
        public override void DeferredConstructor()
        {
            base.DeferredConstructor();
            ElectronicKey = ParameterManager.GetParameter<ShowCardParameter>().Element as ElectronicKey;

            DSTSummer = ElectronicKey.DSTSummer;
            DSTWinter = ElectronicKey.DSTWinter;

            SaveCommand = new RelayCommand(OnSaveCommand, parameter => DSTSummer == null || DSTWinter == null || DSTSummer < DSTWinter);
        }
        #endregion

        #region UI Binding Methods
        public DateTime? DSTSummer { get; set; }

        public DateTime? DSTWinter { get; set; }
        #endregion

        #region Private Methods
        private void OnSaveCommand(object parameter)
        {
            Save(JobReason.UpdateValidity, new JobExtraDataOriginalValidity(ElectronicKey), () =>
            {
                ElectronicKey.DSTSummer = DSTSummer;
                ElectronicKey.DSTWinter = DSTWinter;
            });
        }
        #endregion
    }
}
