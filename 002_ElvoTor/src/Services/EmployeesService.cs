/*
 * Provides employee operations by delegating to the shared person services. Reads and filtering go
 * through IPersonsService. Create, update and delete first call IPersonsTransceiver and then
 * IPersonsService with the same Person. Both collaborators are resolved lazily from ServiceLocator
 * on first use and kept in fields. The base class is built with ListEntityType.Employees, but none
 * of the methods here read or write its entity list.
 */
using System.Collections.ObjectModel;
using ElvoTor.DataModel;
using ElvoTor.Services.Base;
using ElvoTor.Services.Interfaces;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Types.UI;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.Services
{
    public class EmployeesService : DataServiceBase<Person, int>, IEmployeesService
    {
        #region Private Fields
        private IPersonsTransceiver _transceiver;
        private IPersonsService _personsService;
        #endregion

        #region Constructor

        public EmployeesService()
            : base(ListEntityType.Employees)
        {

        }

        #endregion

        #region Private Properties

        /// <summary>
        /// Resolved on first access and kept in the field; if the locator returns null, the next
        /// access asks again.
        /// </summary>
        private IPersonsTransceiver Transceiver
        {
            get
            {
                if (_transceiver == null)
                    _transceiver = ServiceLocator.Current.GetService<IPersonsTransceiver>();
                return _transceiver;
            }
        }

        private IPersonsService PersonsService
        {
            get
            {
                if (_personsService == null)
                    _personsService = ServiceLocator.Current.GetService<IPersonsService>();
                return _personsService;
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Delegates straight to the persons service, so the collection returned is the one that
        /// service hands back.
        /// </summary>
        public ObservableCollection<Person> GetEmployeesBySystem(int idSystem)
        {
            return PersonsService.GetEmployeesBySystem(idSystem);
        }

        /// <summary>
        /// Builds a new collection with only the employees whose Status is Active. For example,
        /// three employees with one inactive give two. An empty source gives an empty result.
        /// </summary>
        public ObservableCollection<Person> GetEmployeesForHandOut(int idSystem)
        {
            ObservableCollection<Person> employees = GetEmployeesBySystem(idSystem);
            ObservableCollection<Person> results = new ObservableCollection<Person>();

            foreach (Person employee in employees)
            {
                if (employee.Status == DataModel.SubModel.Person.PersonStatus.Active)
                    results.Add(employee);
            }

            LogManager.LogTechnical("EmployeesService.GetEmployeesForHandOut - Returning " + results.Count.ToString());

            return results;
        }

        /// <summary>
        /// The transceiver call runs first, so if it throws, PersonsService.CreatePerson is never
        /// reached and the two services stay in step. Update and delete use the same order.
        /// </summary>
        public void CreateEmployee(Person employee)
        {
            LogManager.LogTechnical("EmployeesService.CreateEmployee - Creating employee");
            LogManager.LogTechnical("Transceiver");
            Transceiver.CreatePerson(employee);
            LogManager.LogTechnical("PersonsService");
            PersonsService.CreatePerson(employee);
        }

        public void UpdateEmployee(Person employee)
        {
            LogManager.LogTechnical("EmployeesService.UpdateEmployee - Updating employee");
            LogManager.LogTechnical("Transceiver");
            Transceiver.UpdatePerson(employee);
            LogManager.LogTechnical("PersonsService");
            PersonsService.UpdatePerson(employee);
        }

        public Person GetEmployeeByID(int idSystem, int id)
        {
            return PersonsService.GetPersonByID(idSystem, id);
        }

        /// <summary>
        /// The transceiver deletes by the employee's IDSystem and ID pair, while the persons
        /// service receives the whole Person object.
        /// </summary>
        public void DeleteEmployee(Person employee)
        {
            LogManager.LogTechnical("EmployeesService.DeleteEmployee - Deleting employee");
            LogManager.LogTechnical("Transceiver");
            Transceiver.DeletePersonByID(employee.IDSystem, employee.ID);
            LogManager.LogTechnical("PersonsService");
            PersonsService.DeletePerson(employee);
        }

        #endregion
    }
}
