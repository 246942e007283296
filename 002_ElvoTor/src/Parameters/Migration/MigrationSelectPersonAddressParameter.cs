/*
 * Holds a person's name and number plus two five-part addresses, one under the Work prefix and one
 * under Particular, each made of street, city, zip code, state and country.
 */
using ElvoTor.Managers.Parameters.DataModel;

namespace ElvoTor.Parameters.Migration
{
    public class MigrationSelectPersonAddressParameter : ParameterBase
    {
        /// <summary>
        /// Takes twelve strings in a fixed order: name, number, the five work fields, then the five
        /// particular fields. Because every argument is a string, a swapped pair still compiles and
        /// silently lands in the wrong property.
        /// </summary>
        public MigrationSelectPersonAddressParameter(string personName, string personNumber, string workStreet, string workCity, string workZipCode, string workState, string workCountry, string particularStreet, string particularCity, string particularZipCode, string particularState, string particularCountry)
        {
            PersonName = personName;
            PersonNumber = personNumber;

            WorkStreet = workStreet;
            WorkCity = workCity;
            WorkZipCode = workZipCode;
            WorkState = workState;
            WorkCountry = workCountry;
            
            ParticularStreet = particularStreet;
            ParticularCity = particularCity;
            ParticularZipCode = particularZipCode;
            ParticularState = particularState;
            ParticularCountry = particularCountry;
        }

        /// <summary>
        /// Private setters keep every value as constructed for the object's lifetime. Nothing here
        /// checks for null or empty fields, so a missing address part is stored as passed.
        /// </summary>
        public string PersonName { get; private set; }
        public string PersonNumber { get; private set; }
           
        public string WorkStreet { get; private set; }
        public string WorkCity { get; private set; }
        public string WorkZipCode { get; private set; }
        public string WorkState { get; private set; }
        public string WorkCountry { get; private set; }

        public string ParticularStreet { get; private set; }
        public string ParticularCity { get; private set; }
        public string ParticularZipCode { get; private set; }
        public string ParticularState { get; private set; }
        public string ParticularCountry { get; private set; }
    }
}
