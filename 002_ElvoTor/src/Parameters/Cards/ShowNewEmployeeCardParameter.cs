using ElvoTor.DataModel;
using ElvoTor.Managers.Parameters.DataModel;

namespace ElvoTor.Parameters.Cards
{
    /// <summary>
    /// Opens the card of a new employee.
    /// </summary>
    public class ShowNewEmployeeCardParameter : ParameterBase
    {
        public ShowNewEmployeeCardParameter(Person employee)
        {
            Employee = employee;
        }

        public Person Employee { get; private set; }
    }
}
