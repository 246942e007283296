/*
 * Builds a log identity for an employee from the person's Number and the complete name that
 * PersonUtils returns.
 */
using ElvoTor.DataModel;
using ElvoTor.Utils.Persons;

namespace ElvoTor.Managers.Logs.Generators.CustomIdentity
{
    public class EmployeeCustomIDGenerator
    {
        public EmployeeCustomIDGenerator()
        {
        }

        /// <summary>
        /// The comma after the number is added only when Number is non-empty. Number "17" gives
        /// "Person Number: 17, Person Name: " plus the name, and an empty Number gives "Person
        /// Number: Person Name: " plus the name.
        /// </summary>
        public string GenerateCustomIdentity(Person employee)
        {
            string generatedID = "Person Number: ";
            generatedID += employee.Number;
            if (!string.IsNullOrEmpty(employee.Number))
            {
                generatedID += ", ";
            }
            generatedID += "Person Name: ";
            generatedID += new PersonUtils().GetPersonCompleteName(employee);

            return generatedID;
        }
    }
}
