using ElvoTor.DataModel.Sizes;
using ElvoTor.DataModel.Validators.DataModel;

namespace ElvoTor.DataModel.Validators
{
    /// <summary>
    /// Rules for the fields of a key line.
    /// </summary>
    public class KeyLineValidator : ValidatorBase
    {
        public CustomValidationResult ValidateName(string value)
        {
            return ValidateRequiredText(value, DataModelSizes.KeyLines.Name);
        }

        public CustomValidationResult ValidateMarking(string value)
        {
            return ValidateText(value, DataModelSizes.KeyLines.Marking);
        }

        public CustomValidationResult ValidateAltMarking(string value)
        {
            return ValidateText(value, DataModelSizes.KeyLines.AltMarking);
        }

        public CustomValidationResult ValidateNotes(string value)
        {
            return ValidateText(value, DataModelSizes.KeyLines.Notes);
        }
    }
}
