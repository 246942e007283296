/*
 * Checks C-Key fields against the length limits in DataModelSizes.CKeys, passing Name to the
 * required-text helper and Notes to the plain text helper, and returns their result.
 */
using ElvoTor.DataModel.Sizes;
using ElvoTor.DataModel.Validators.DataModel;

namespace ElvoTor.DataModel.Validators
{
    /// <summary>
    /// Rules for the fields of a C-Key.
    /// </summary>
    public class CKeyValidator : ValidatorBase
    {
        public CustomValidationResult ValidateName(string value)
        {
            return ValidateRequiredText(value, DataModelSizes.CKeys.Name);
        }

        public CustomValidationResult ValidateNotes(string value)
        {
            return ValidateText(value, DataModelSizes.CKeys.Notes);
        }
    }
}
