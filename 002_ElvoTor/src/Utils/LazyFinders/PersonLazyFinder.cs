/*
 * Looks up a Person by system id and person id through the persons service.
 */
using ElvoTor.DataModel;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Services.Interfaces;

namespace ElvoTor.Utils.LazyFinders
{
    public class PersonLazyFinder
    {
        /// <summary>
        /// Static field, filled from the service locator on first access and then reused by all
        /// instances.
        /// </summary>
        private static IPersonsService _PersonService;

        private static IPersonsService PersonService
        {
            get
            {
                if (_PersonService == null)
                {
                    _PersonService = ServiceLocator.Current.GetService<IPersonsService>();
                }

                return _PersonService;
            }
        }

        public PersonLazyFinder()
        {
            
        }

        public Person Get(int idSystem, int idPerson)
        {
            return PersonService.GetPersonByID(idSystem, idPerson);
        }
    }
}
