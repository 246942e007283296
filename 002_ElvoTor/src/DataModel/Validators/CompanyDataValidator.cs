/*
 * Checks each company data field against its length limit in DataModelSizes.CompanyData; every
 * method hands the value and that limit to a ValidatorBase helper and returns that helper's result
 * unchanged.
 */
using ElvoTor.DataModel.Sizes;
using ElvoTor.DataModel.Validators.DataModel;

namespace ElvoTor.DataModel.Validators
{
    /// <summary>
    /// Rules for the company data of the configuration.
    /// </summary>
    public class CompanyDataValidator : ValidatorBase
    {
        /// <summary>
        /// Every plain field, name included, goes through ValidateText and none through
        /// ValidateRequiredText, unlike the Name of keys and groups.
        /// </summary>
        public CustomValidationResult ValidateName(string value)
        {
            return ValidateText(value, DataModelSizes.CompanyData.Name);
        }

        public CustomValidationResult ValidateAddress(string value)
        {
            return ValidateText(value, DataModelSizes.CompanyData.Address);
        }

        public CustomValidationResult ValidateZipCode(string value)
        {
            return ValidateText(value, DataModelSizes.CompanyData.ZipCode);
        }

        public CustomValidationResult ValidateCity(string value)
        {
            return ValidateText(value, DataModelSizes.CompanyData.City);
        }

        public CustomValidationResult ValidateProvince(string value)
        {
            return ValidateText(value, DataModelSizes.CompanyData.Province);
        }

        public CustomValidationResult ValidateCountry(string value)
        {
            return ValidateText(value, DataModelSizes.CompanyData.Country);
        }

        /// <summary>
        /// Phone and email have their own helpers, ValidatePhoneText and ValidateEmailText, each
        /// still given the field's size limit.
        /// </summary>
        public CustomValidationResult ValidatePhone(string value)
        {
            return ValidatePhoneText(value, DataModelSizes.CompanyData.Phone);
        }

        public CustomValidationResult ValidateEmail(string value)
        {
            return ValidateEmailText(value, DataModelSizes.CompanyData.Email);
        }
    }
}
