/*
 * Holds a person's name and number with three email strings, all set once by the constructor and
 * fixed afterwards by private setters.
 */
using ElvoTor.Managers.Parameters.DataModel;

namespace ElvoTor.Parameters.Migration
{
    public class MigrationSelectPersonEmailParameter : ParameterBase
    {
        /// <summary>
        /// Email1 to Email3 map one to one onto the last three arguments; unused slots are stored
        /// as passed, null included.
        /// </summary>
        public MigrationSelectPersonEmailParameter(string personName, string personNumber, string email1, string email2, string email3)
        {
            PersonName = personName;
            PersonNumber = personNumber;
            Email1 = email1;
            Email2 = email2;
            Email3 = email3;
        }

        public string PersonName { get; private set; }
        public string PersonNumber { get; private set; }

        public string Email1 { get; private set; }
        public string Email2 { get; private set; }
        public string Email3 { get; private set; }
    }
}
