/*
 * Declares storage of the persons of a system; a single person is deleted by system and person ID
 * rather than by a Person object.
 */
using ElvoTor.DataModel;
using System.Collections.ObjectModel;

namespace ElvoTor.Transceivers.Interfaces
{
    /// <summary>
    /// Persons (employees and visitors) of a system.
    /// </summary>
    public interface IPersonsTransceiver
    {
        ObservableCollection<Person> GetPersonsBySystem(int idSystem);
        Person CreatePerson(Person person);
        void UpdatePerson(Person person);
        void DeletePersonByID(int idSystem, int idPerson);
        void DeletePersonsBySystem(int idSystem);
    }
}
