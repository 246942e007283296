using ElvoTor.DataModel;
using System.Collections.ObjectModel;

namespace ElvoTor.Services.Interfaces
{
    /// <summary>
    /// Data service for the persons (employees and visitors) of a system.
    /// </summary>
    public interface IPersonsService
    {
        bool DataLoaded { get; set; }
        void SetDataMode(ObservableCollection<Person> baseList, bool filtered);
        ObservableCollection<Person> GetPersonsBySystem(int idSystem);
        ObservableCollection<Person> GetEmployeesBySystem(int idSystem);
        ObservableCollection<Person> GetVisitorsBySystem(int idSystem);
        /// <summary>
        /// Whether a person other than idPerson already holds the number, ignoring case.
        /// </summary>
        bool ExistsPersonNumber(int idSystem, string personNumber, int idPerson);
        bool ExistsPersonNumber(int idSystem, string personNumber);
        Person GetPersonByNumber(int idSystem, string personNumber);
        void CreatePerson(Person person);
        void UpdatePerson(Person person);
        void DeletePerson(Person person);
        Person GetPersonByID(int idSystem, int idPerson);
        void Reset(int idSystem);
    }
}
