/*
 * Builds a log identity for a visitor from the person's Number and complete name, in the same
 * format as the employee generator.
 */
using ElvoTor.DataModel;
using ElvoTor.Utils.Persons;

namespace ElvoTor.Managers.Logs.Generators.CustomIdentity
{
    public class VisitorCustomIDGenerator
    {
        public VisitorCustomIDGenerator()
        {
        }

        /// <summary>
        /// The comma after the number appears only for a non-empty Number: "Person Number: 8,
        /// Person Name: " plus the name, or "Person Number: Person Name: " plus the name when
        /// Number is empty.
        /// </summary>
        public string GenerateCustomIdentity(Person visitor)
        {
            string generatedID = "Person Number: ";
            generatedID += visitor.Number;
            if (!string.IsNullOrEmpty(visitor.Number))
            {
                generatedID += ", ";
            }
            generatedID += "Person Name: ";
            generatedID += new PersonUtils().GetPersonCompleteName(visitor);

            return generatedID;
        }
    }
}
