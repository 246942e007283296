using System.Text.RegularExpressions;
using ElvoTor.DataModel.Sizes;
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

        /// <summary>
        /// The fields of a person's card: the number (required when checkNumber) and the last name
        /// are required, every text must fit its column, and e-mail and phone must be well formed.
        /// The first failing rule is returned.
        /// </summary>
        protected CustomValidationResult ValidatePersonCard(Person person, bool checkNumber)
        {
            CustomValidationResult result = checkNumber
                ? ValidateRequiredText(person.Number, DataModelSizes.Persons.Number)
                : ValidateText(person.Number, DataModelSizes.Persons.Number);
            if (result.Validated)
                result = ValidateRequiredText(person.LastName, DataModelSizes.Persons.LastName);
            if (result.Validated)
                result = ValidateText(person.Title, DataModelSizes.Persons.Title);
            if (result.Validated)
                result = ValidateText(person.FirstName, DataModelSizes.Persons.FirstName);
            if (result.Validated)
                result = ValidateText(person.MiddleName, DataModelSizes.Persons.MiddleName);
            if (result.Validated)
                result = ValidateText(person.Suffix, DataModelSizes.Persons.Suffix);
            if (result.Validated)
                result = ValidatePhoneText(person.Phone, DataModelSizes.Persons.Phone);
            if (result.Validated)
                result = ValidatePhoneText(person.WorkFax, DataModelSizes.Persons.WorkFax);
            if (result.Validated)
                result = ValidateEmailText(person.Email, DataModelSizes.Persons.Email);
            if (result.Validated)
                result = ValidateText(person.Organization, DataModelSizes.Persons.Organization);
            if (result.Validated)
                result = ValidateText(person.WorkPlace, DataModelSizes.Persons.WorkPlace);
            if (result.Validated)
                result = ValidateText(person.Profession, DataModelSizes.Persons.Profession);
            if (result.Validated)
                result = ValidateText(person.Department, DataModelSizes.Persons.Department);
            if (result.Validated)
                result = ValidateText(person.Office, DataModelSizes.Persons.Office);
            if (result.Validated)
                result = ValidateText(person.AddressStreet, DataModelSizes.Persons.AddressStreet);
            if (result.Validated)
                result = ValidateText(person.AddressCity, DataModelSizes.Persons.AddressCity);
            if (result.Validated)
                result = ValidateText(person.AddressZipCode, DataModelSizes.Persons.AddressZipCode);
            if (result.Validated)
                result = ValidateText(person.AddressState, DataModelSizes.Persons.AddressState);
            if (result.Validated)
                result = ValidateText(person.AddressCountry, DataModelSizes.Persons.AddressCountry);
            if (result.Validated)
                result = ValidateText(person.Notes, DataModelSizes.Persons.Notes);
            return result;
        }
    }
}
