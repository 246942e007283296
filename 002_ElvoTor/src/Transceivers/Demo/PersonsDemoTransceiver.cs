/*
 * Keeps the persons of every system in memory for demo mode by passing each call to one DemoRows
 * store. Create and update share Save.
 */
using ElvoTor.DataModel;
using ElvoTor.Transceivers.DatabaseTransceivers;
using ElvoTor.Transceivers.Interfaces;
using System.Collections.ObjectModel;

namespace ElvoTor.Transceivers.Demo
{
    // @cond HIDDEN_SYMBOLS

    /// <summary>
    /// Transceiver responsible for the Person class in demo mode: keeps the persons in memory.
    /// </summary>
    public class PersonsDemoTransceiver : PersonsTransceiver, IPersonsTransceiver
    {
        private readonly DemoRows<Person, int> mRows = new DemoRows<Person, int>();

        public PersonsDemoTransceiver() : base()
        {

        }

        public ObservableCollection<Person> GetPersonsBySystem(int idSystem)
        {
            return mRows.GetBySystem(idSystem);
        }

        public Person CreatePerson(Person person)
        {
            return mRows.Save(person);
        }

        public void UpdatePerson(Person person)
        {
            mRows.Save(person);
        }

        public void DeletePersonsBySystem(int idSystem)
        {
            mRows.DeleteBySystem(idSystem);
        }

        public void DeletePersonByID(int idSystem, int idPerson)
        {
            // Unlike the other transceivers' single-row deletes, this one takes the two IDs
            // directly instead of an object, and passes them straight to the store.
            mRows.Delete(idSystem, idPerson);
        }
    }

    // @endcond
}
