/*
 * Checks electronic key fields against DataModelSizes.ElectronicKeys, passing Name to the
 * required-text helper and Marking to the plain text helper, and returns the base class result
 * unchanged.
 */
using ElvoTor.DataModel.Sizes;
using ElvoTor.DataModel.Validators.DataModel;

namespace ElvoTor.DataModel.Validators
{
    /// <summary>
    /// Rules for the fields of an electronic key.
    /// </summary>
    public class ElectronicKeyValidator : ValidatorBase
    {
        public CustomValidationResult ValidateName(string value)
        {
            return ValidateRequiredText(value, DataModelSizes.ElectronicKeys.Name);
        }

        public CustomValidationResult ValidateMarking(string value)
        {
            return ValidateText(value, DataModelSizes.ElectronicKeys.Marking);
        }
    }
}
