/*
 * Checks cylinder group fields against DataModelSizes.CylinderGroups: Name goes through the
 * required-text helper, Notes through the plain text helper, and each result is returned as the
 * base class gives it.
 */
using ElvoTor.DataModel.Sizes;
using ElvoTor.DataModel.Validators.DataModel;

namespace ElvoTor.DataModel.Validators
{
    /// <summary>
    /// Rules for the fields of a cylinder group.
    /// </summary>
    public class CylinderGroupValidator : ValidatorBase
    {
        public CustomValidationResult ValidateName(string value)
        {
            return ValidateRequiredText(value, DataModelSizes.CylinderGroups.Name);
        }

        public CustomValidationResult ValidateNotes(string value)
        {
            return ValidateText(value, DataModelSizes.CylinderGroups.Notes);
        }
    }
}
