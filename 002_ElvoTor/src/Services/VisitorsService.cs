/*
 * Provides visitor operations on top of the shared person services. Lists and single lookups come
 * from IPersonsService, and the hand-out list keeps only Active visitors. Create, update and
 * delete go to IPersonsTransceiver first and then to IPersonsService with the same Person. Both
 * dependencies are resolved lazily from ServiceLocator and kept in fields.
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
    public class VisitorsService : DataServiceBase<Person, int>, IVisitorsService
    {
        #region Private Fields
        private IPersonsTransceiver _transceiver;
        private IPersonsService _personsService;
        #endregion

        #region Constructor

        public VisitorsService()
            : base(ListEntityType.Visitors)
        {

        }

        #endregion

        #region Private Properties

        /// <summary>
        /// Kept after the first lookup; a null result from the locator is looked up again on the
        /// next access.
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

        public ObservableCollection<Person> GetVisitorsBySystem(int idSystem)
        {
            return PersonsService.GetVisitorsBySystem(idSystem);
        }

        /// <summary>
        /// Copies the Active visitors into a fresh collection, so adding to or removing from the
        /// result leaves the source list as it was. The Person objects themselves are shared.
        /// </summary>
        public ObservableCollection<Person> GetVisitorsForHandOut(int idSystem)
        {
            ObservableCollection<Person> visitors = GetVisitorsBySystem(idSystem);
            ObservableCollection<Person> results = new ObservableCollection<Person>();
            foreach (Person visitor in visitors)
            {
                if (visitor.Status == DataModel.SubModel.Person.PersonStatus.Active)
                    results.Add(visitor);
            }

            LogManager.LogTechnical("VisitorsService.GetVisitorsForHandOut - Returning visitors");

            return results;
        }

        /// <summary>
        /// If the transceiver throws, the persons service is not updated. Update follows the same
        /// order.
        /// </summary>
        public void CreateVisitor(Person visitor)
        {
            LogManager.LogTechnical("VisitorsService.CreateVisitor - Creating visitor");
            Transceiver.CreatePerson(visitor);
            PersonsService.CreatePerson(visitor);
        }

        public void UpdateVisitor(Person visitor)
        {
            LogManager.LogTechnical("VisitorsService.UpdateVisitor - Updating visitor");
            Transceiver.UpdatePerson(visitor);
            PersonsService.UpdatePerson(visitor);
        }

        public Person GetVisitorByID(int idSystem, int id)
        {
            return PersonsService.GetPersonByID(idSystem, id);
        }

        /// <summary>
        /// The transceiver deletes by IDSystem and ID, and the full Person then goes to the persons
        /// service.
        /// </summary>
        public void DeleteVisitor(Person visitor)
        {
            LogManager.LogTechnical("VisitorsService.DeleteVisitor - Deleting visitor");
            Transceiver.DeletePersonByID(visitor.IDSystem, visitor.ID);
            PersonsService.DeletePerson(visitor);
        }

        #endregion
    }
}
