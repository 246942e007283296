using System;
using ElvoTor.DataModel.Validators.DataModel;
using ElvoTor.DataModel.Validators.Utils;

namespace ElvoTor.DataModel.Validators
{
    /// <summary>
    /// Rules for the backup reminder days of the configuration.
    /// </summary>
    public class BackupReminderValidator : ValidatorBase
    {
        /// <summary>
        /// An enabled reminder day needs the time from which it reminds.
        /// </summary>
        public CustomValidationResult ValidateFromTime(DateTime? fromTime)
        {
            if (ValidationsIgnorer.Active || fromTime.HasValue)
                return new CustomValidationResult();
            return new CustomValidationResult(LanguageManager["VALIDATION_FIELD_REQUIRED"]);
        }
    }
}
