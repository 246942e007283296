namespace ElvoTor.DataModel.Validators.DataModel
{
    /// <summary>
    /// Result of checking one value: valid, or not valid with the message shown to the user.
    /// </summary>
    public class CustomValidationResult
    {
        public CustomValidationResult()
        {
            Validated = true;
            ValidationErrorMessage = null;
        }

        public CustomValidationResult(string validationErrorMessage)
        {
            Validated = false;
            ValidationErrorMessage = validationErrorMessage;
        }

        public bool Validated { get; set; }

        public string ValidationErrorMessage { get; set; }
    }
}
