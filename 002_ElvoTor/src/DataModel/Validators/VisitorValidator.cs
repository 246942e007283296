using ElvoTor.DataModel.Validators.DataModel;
using ElvoTor.DataModel.Validators.Utils;
using ElvoTor.Types.UI;

namespace ElvoTor.DataModel.Validators
{
    /// <summary>
    /// Rules for the card of a visitor.
    /// </summary>
    public class VisitorValidator : ValidatorBase
    {
        /// <summary>
        /// A card opened to view is not validated; otherwise the person's fields are (see
        /// ValidatePersonCard), and a visit must not end before it starts.
        /// </summary>
        public CustomValidationResult ValidateCard(Person visitor, InformationCardMode mode, bool checkNumber)
        {
            if (mode == InformationCardMode.View)
                return new CustomValidationResult();
            CustomValidationResult result = ValidatePersonCard(visitor, checkNumber);
            if (result.Validated && !ValidationsIgnorer.Active && visitor.VisitorInDateTime.HasValue && visitor.VisitorOutDateTime.HasValue
                && visitor.VisitorOutDateTime.Value < visitor.VisitorInDateTime.Value)
                result = new CustomValidationResult(LanguageManager["VALIDATION_VISITOR_OUT_BEFORE_IN"]);
            return result;
        }
    }
}
