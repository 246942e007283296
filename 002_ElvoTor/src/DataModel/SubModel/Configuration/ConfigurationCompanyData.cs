using ElvoTor.DataModel.Base;
using ElvoTor.DataModel.Validators;
using ElvoTor.DataModel.Validators.DataModel;

namespace ElvoTor.DataModel.SubModel.Configuration
{
    /// <summary>
    /// Holds the company contact details and logo, with per-field validation exposed through the
    /// Entity base.
    /// </summary>
    public class ConfigurationCompanyData : Entity
    {
        /// <summary>
        /// Every string starts empty and the logo as a zero-length array, so validators and
        /// bindings never receive null on a new instance.
        /// </summary>
        public ConfigurationCompanyData()
        {
            Name = "";
            Address = "";
            ZipCode = "";
            City = "";
            Province = "";
            Country = "";
            Phone = "";
            Email = "";
            Logo = new byte[0];
        }

        /// <summary>
        /// Returns or sets the company name.
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// Returns or sets the company address.
        /// </summary>
        public string Address { get; set; }
        /// <summary>
        /// Returns or sets the company ZipCode.
        /// </summary>
        public string ZipCode { get; set; }
        /// <summary>
        /// Returns or sets the company city.
        /// </summary>
        public string City { get; set; }
        /// <summary>
        /// Returns or sets the company province.
        /// </summary>
        public string Province { get; set; }
        /// <summary>
        /// Returns or sets the company country.
        /// </summary>
        public string Country { get; set; }
        /// <summary>
        /// Returns or sets the company phone.
        /// </summary>
        public string Phone { get; set; }
        /// <summary>
        /// Returns or sets the company email.
        /// </summary>
        public string Email { get; set; }
        /// <summary>
        /// Returns or sets the company logo.
        /// </summary>
        public byte[] Logo { get; set; }

        /// <inheritdoc />
        protected override CustomValidationResult Validate(string columnName)
        {
            // Each field gets a fresh CompanyDataValidator; Logo has no case and so always passes.
            switch (columnName)
            {
                case nameof(Name):
                    return new CompanyDataValidator().ValidateName(Name);

                case nameof(Address):
                    return new CompanyDataValidator().ValidateAddress(Address);

                case nameof(ZipCode):
                    return new CompanyDataValidator().ValidateZipCode(ZipCode);

                case nameof(City):
                    return new CompanyDataValidator().ValidateCity(City);

                case nameof(Province):
                    return new CompanyDataValidator().ValidateProvince(Province);

                case nameof(Country):
                    return new CompanyDataValidator().ValidateCountry(Country);

                case nameof(Phone):
                    return new CompanyDataValidator().ValidatePhone(Phone);

                case nameof(Email):
                    return new CompanyDataValidator().ValidateEmail(Email);
            }

            // Columns without a rule, including Logo, return a default result, which is treated as
            // valid.
            return new CustomValidationResult();
        }
    }

}
