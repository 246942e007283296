using ElvoTor.DataModel.Sizes;
using ElvoTor.DataModel.Validators.DataModel;
using ElvoTor.DataModel.Validators.Utils;

namespace ElvoTor.DataModel.Validators
{
    /// <summary>
    /// Rules for the card of a remote controller.
    /// </summary>
    public class ControllerValidator : ValidatorBase
    {
        /// <summary>
        /// The name is required; name, marking, IP address and port must fit their columns, and
        /// the port must be a number from 1 to 65535. The first failing rule is returned.
        /// </summary>
        public CustomValidationResult ValidateCard(Controller controller)
        {
            CustomValidationResult result = ValidateRequiredText(controller.Name, DataModelSizes.Controllers.Name);
            if (result.Validated)
                result = ValidateText(controller.Marking, DataModelSizes.Controllers.Marking);
            if (result.Validated)
                result = ValidateText(controller.IPAddress, DataModelSizes.Controllers.IPAddress);
            if (result.Validated)
                result = ValidateRequiredText(controller.Port, DataModelSizes.Controllers.Port);
            if (result.Validated && !ValidationsIgnorer.Active && !(int.TryParse(controller.Port, out int port) && port > 0 && port <= 65535))
                result = new CustomValidationResult(LanguageManager["VALIDATION_PORT_NOT_VALID"]);
            return result;
        }
    }
}
