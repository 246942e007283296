using ElvoTor.DataModel;
using ElvoTor.Managers.Messages.DataModel;

namespace ElvoTor.Messages.Employees
{
    /// <summary>
    /// Sent when an employee has been created.
    /// </summary>
    public class EmployeeCreatedMessage : MessageBase
    {
        public EmployeeCreatedMessage(Person employee)
        {
            Employee = employee;
        }

        public Person Employee { get; private set; }
    }
}
