/*
 * Edits the validity of an electronic key. The mode, the from and to dates and the schedule flag
 * are copied into properties and checked by CanSave. They are written back inside the Save of
 * ViewModelElectronicKeyJobCard under JobReason.UpdateValidity, together with a
 * JobExtraDataOriginalValidity that is built from the key before the lambda changes it.
 */
using ElvoTor.DataModel;
using ElvoTor.DataModel.SubModel.Validity;
using ElvoTor.Parameters.Cards;
using ElvoTor.Types.Jobs;
using ElvoTor.Types.Keys;
using ElvoTor.Utils.Commands;
using System;
using System.Collections.Generic;

namespace ElvoTor.ViewModels.Views.Keys
{
    /// <summary>
    /// Validity card of the electronic key of the ShowCardParameter: always, never or from-to
    /// (not on a normal key), and whether its schedule is used; saved with a validity job.
    /// </summary>
    public class ViewModelElectronicKeyValidityCard : ViewModelElectronicKeyJobCard
    {
        #region Splash Methods
        public override void DeferredConstructor()
        {
            base.DeferredConstructor();
            ElectronicKey = ParameterManager.GetParameter<ShowCardParameter>().Element as ElectronicKey;

            ValidityMode = ElectronicKey.ValidityMode;
            ValidityFrom = ElectronicKey.ValidityFrom;
            ValidityTo = ElectronicKey.ValidityTo;
            UseSchedule = ElectronicKey.UseSchedule;

            SaveCommand = new RelayCommand(OnSaveCommand, parameter => CanSave());
        }
        #endregion

        #region UI Binding Methods
        public IEnumerable<KeyValidityMode> ValidityModes
        {
            // Lists every value of KeyValidityMode, in enum order, for the mode selector.
            get { return (KeyValidityMode[])Enum.GetValues(typeof(KeyValidityMode)); }
        }

        public KeyValidityMode ValidityMode { get; set; }

        public DateTime? ValidityFrom { get; set; }

        public DateTime? ValidityTo { get; set; }

        public bool UseSchedule { get; set; }
        #endregion

        #region Private Methods
        private bool CanSave()
        {
            // Modes other than FromTo need no dates, so they can always be saved.
            if (ValidityMode != KeyValidityMode.FromTo)
            {
                return true;
            }

            // FromTo is refused on a NormalKey and needs both dates, with the end not before the
            // start. Equal from and to values pass.
            return ElectronicKey.DeviceType != KeyDeviceType.NormalKey && ValidityFrom.HasValue && ValidityTo.HasValue && ValidityFrom <= ValidityTo;
        }

        private void OnSaveCommand(object parameter)
        {
            // Outside FromTo both dates are stored as null, so the key keeps no leftover range.
            bool fromTo = ValidityMode == KeyValidityMode.FromTo;

            Save(JobReason.UpdateValidity, new JobExtraDataOriginalValidity(ElectronicKey), () =>
            {
                ElectronicKey.ValidityMode = ValidityMode;
                ElectronicKey.ValidityFrom = fromTo ? ValidityFrom : null;
                ElectronicKey.ValidityTo = fromTo ? ValidityTo : null;
                ElectronicKey.UseSchedule = UseSchedule;
            });
        }
        #endregion
    }
}
