using System.Text.RegularExpressions;
using ElvoTor.DataModel.Validators.DataModel;
using ElvoTor.DataModel.Validators.Utils;
using ElvoTor.Managers.Languages.Interfaces;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.DataModel.Validators
{
    /// <summary>
    /// Rules shared by the validators: required text, maximum length, e-mail and phone format.
    /// Every rule passes while a ValidationsIgnorer is active.
    /// </summary>
    public abstract class ValidatorBase
    {
        private static readonly Regex EmailPattern = new Regex(@"^[^@\s]+@[^@\s]+\.[^@\s]+$");
        private static readonly Regex PhonePattern = new Regex(@"^[0-9+()\-/. ]*$");

        private static ILanguageManager _languageManager;

        /// <summary>
        /// Returns the LanguageManager (DI)
        /// </summary>
        protected static ILanguageManager LanguageManager
        {
            get
            {
                if (_languageManager == null)
                    _languageManager = ServiceLocator.Current.GetService<ILanguageManager>();
                return _languageManager;
            }
        }

        /// <summary>
        /// The text must not be empty or blank, and must fit in maxLength characters.
        /// </summary>
        protected CustomValidationResult ValidateRequiredText(string value, int maxLength)
        {
            if (ValidationsIgnorer.Active)
                return new CustomValidationResult();
            if (string.IsNullOrWhiteSpace(value))
                return new CustomValidationResult(LanguageManager["VALIDATION_FIELD_REQUIRED"]);
            return ValidateText(value, maxLength);
        }

        /// <summary>
        /// The text may be empty, but must fit in maxLength characters.
        /// </summary>
        protected CustomValidationResult ValidateText(string value, int maxLength)
        {
            if (ValidationsIgnorer.Active)
                return new CustomValidationResult();
            if (value != null && value.Length > maxLength)
                return new CustomValidationResult(string.Format(LanguageManager["VALIDATION_FIELD_TOO_LONG"], maxLength));
            return new CustomValidationResult();
        }

        /// <summary>
        /// An empty address is valid; any other must look like name@domain.tld.
        /// </summary>
        protected CustomValidationResult ValidateEmailText(string value, int maxLength)
        {
            CustomValidationResult result = ValidateText(value, maxLength);
            if (!result.Validated || ValidationsIgnorer.Active || string.IsNullOrEmpty(value))
                return result;
            if (!EmailPattern.IsMatch(value))
                return new CustomValidationResult(LanguageManager["VALIDATION_EMAIL_NOT_VALID"]);
            return result;
        }

        /// <summary>
        /// A phone number holds digits, spaces and the signs + ( ) - / . only.
        /// </summary>
        protected CustomValidationResult ValidatePhoneText(string value, int maxLength)
        {
            CustomValidationResult result = ValidateText(value, maxLength);
            if (!result.Validated || ValidationsIgnorer.Active || string.IsNullOrEmpty(value))
                return result;
            if (!PhonePattern.IsMatch(value))
                return new CustomValidationResult(LanguageManager["VALIDATION_PHONE_NOT_VALID"]);
            return result;
        }
    }
}
