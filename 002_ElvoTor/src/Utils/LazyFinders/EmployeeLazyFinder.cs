/*
 * Looks up an employee, returned as a Person, by system id and employee id through the employees
 * service.
 */
using ElvoTor.DataModel;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Services.Interfaces;

namespace ElvoTor.Utils.LazyFinders
{
    public class EmployeeLazyFinder
    {
        /// <summary>
        /// Static, so the service is resolved from the locator only on first use and is then shared
        /// by all instances.
        /// </summary>
        private static IEmployeesService _EmployeeService;

        private static IEmployeesService EmployeeService
        {
            get
            {
                if (_EmployeeService == null)
                {
                    _EmployeeService = ServiceLocator.Current.GetService<IEmployeesService>();
                }

                return _EmployeeService;
            }
        }

        public EmployeeLazyFinder()
        {
            
        }

        public Person Get(int idSystem, int idEmployee)
        {
            return EmployeeService.GetEmployeeByID(idSystem, idEmployee);
        }
    }
}
