/*
 * Carries a person's name and number plus seven phone-related strings: organization, work, second
 * work, mobile, particular, extension and system, each fixed after construction by a private
 * setter.
 */
using ElvoTor.Managers.Parameters.DataModel;

namespace ElvoTor.Parameters.Migration
{
    public class MigrationSelectPersonPhoneParameter : ParameterBase
    {
        /// <summary>
        /// Takes nine string arguments in a fixed order; since they all share one type, the
        /// compiler will not catch a misordered call.
        /// </summary>
        public MigrationSelectPersonPhoneParameter(string personName, string personNumber, string organization, string work, string work2, string mobile, string particular, string extension, string system)
        {
            PersonName = personName;
            PersonNumber = personNumber;

            Organization = organization;
            Work = work;
            Work2 = work2;
            Mobile = mobile;
            Particular = particular;
            Extension = extension;
            System = system;
        }

        public string PersonName { get; private set; }
        public string PersonNumber { get; private set; }

        public string Organization { get; private set; }
        public string Work { get; private set; }
        public string Work2 { get; private set; }
        public string Mobile { get; private set; }
        public string Particular { get; private set; }
        public string Extension { get; private set; }
        /// <summary>
        /// A property named System hides the System namespace inside this class, so any code added
        /// here that needs the namespace must qualify it with global::.
        /// </summary>
        public string System { get; private set; }
    }
}
