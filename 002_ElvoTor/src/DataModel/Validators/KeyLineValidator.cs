using ElvoTor.DataModel.Sizes;
using ElvoTor.DataModel.Validators.DataModel;
using ElvoTor.Types.Keys;

namespace ElvoTor.DataModel.Validators
{
    /// <summary>
    /// Rules for the fields of a key line.
    /// </summary>
    public class KeyLineValidator : ValidatorBase
    {
        /// <summary>
        /// A key line created by hand needs a name; an imported one may come without, but its name
        /// must fit as well.
        /// </summary>
        public CustomValidationResult ValidateName(string value, KeyCreationMode creationMode)
        {
            if (creationMode == KeyCreationMode.Imported)
                return ValidateText(value, DataModelSizes.KeyLines.Name);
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
