using ElvoTor.DataModel.Validators.DataModel;
using ElvoTor.Types.UI;

namespace ElvoTor.DataModel.Validators
{
    /// <summary>
    /// Rules for the card of an employee.
    /// </summary>
    public class EmployeeValidator : ValidatorBase
    {
        /// <summary>
        /// A card opened to view is not validated; otherwise the person's fields are (see
        /// ValidatePersonCard).
        /// </summary>
        public CustomValidationResult ValidateCard(Person employee, InformationCardMode mode, bool checkNumber)
        {
            if (mode == InformationCardMode.View)
                return new CustomValidationResult();
            return ValidatePersonCard(employee, checkNumber);
        }
    }
}
