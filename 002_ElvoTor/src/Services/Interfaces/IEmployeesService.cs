/*
 * Declares an employee contract returning Person objects per system, including a separate hand-out
 * list, with lookup by id and create, update and delete; DataLoaded is read-only here.
 */
using ElvoTor.DataModel;
using System.Collections.ObjectModel;

namespace ElvoTor.Services.Interfaces
{
    public interface IEmployeesService
    {
        bool DataLoaded { get; }
        ObservableCollection<Person> GetEmployeesBySystem(int idSystem);
        ObservableCollection<Person> GetEmployeesForHandOut(int idSystem);
        void UpdateEmployee(Person person);
        Person GetEmployeeByID(int idSystem, int id);
        void CreateEmployee(Person employee);
        void DeleteEmployee(Person employee);
    }
}
