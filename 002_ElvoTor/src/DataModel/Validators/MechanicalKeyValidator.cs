/*
 * Checks mechanical key fields against the limits in DataModelSizes.MechanicalKeys and returns
 * whatever the ValidatorBase helper gives back.
 */
using ElvoTor.DataModel.Sizes;
using ElvoTor.DataModel.Validators.DataModel;

namespace ElvoTor.DataModel.Validators
{
    /// <summary>
    /// Rules for the fields of a mechanical key.
    /// </summary>
    public class MechanicalKeyValidator : ValidatorBase
    {
        /// <summary>
        /// Only Name uses the required-text helper; Marking, AltMarking and Notes go through
        /// ValidateText, each with its own size entry.
        /// </summary>
        public CustomValidationResult ValidateName(string value)
        {
            return ValidateRequiredText(value, DataModelSizes.MechanicalKeys.Name);
        }

        public CustomValidationResult ValidateMarking(string value)
        {
            return ValidateText(value, DataModelSizes.MechanicalKeys.Marking);
        }

        public CustomValidationResult ValidateAltMarking(string value)
        {
            return ValidateText(value, DataModelSizes.MechanicalKeys.AltMarking);
        }

        public CustomValidationResult ValidateNotes(string value)
        {
            return ValidateText(value, DataModelSizes.MechanicalKeys.Notes);
        }
    }
}
