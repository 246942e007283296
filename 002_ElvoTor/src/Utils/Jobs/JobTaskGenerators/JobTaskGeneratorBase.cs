/*
 * Gives job task generators the accesses and electronic key services, each looked up through
 * ServiceLocator on first use and then kept in the instance.
 */
using ElvoTor.Services.Interfaces;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.Utils.Jobs.JobTaskGenerators
{
    /// <summary>
    /// Gives job task generators services that are resolved lazily through ServiceLocator.
    /// </summary>
    public class JobTaskGeneratorBase
    {
        #region Private Variables

        private IAccessesService _accessesService;
        private IElectronicKeysService _electronicKeysService;

        #endregion

        #region Protected Properties

        protected IAccessesService AccessesService
        {
            get
            {
                // Because of the null check, the lookup happens once per generator instance and
                // later reads return the cached service; a lookup that gives null is tried again
                // on the next read.
                if (_accessesService == null)
                {
                    _accessesService = ServiceLocator.Current.GetService<IAccessesService>();
                }

                return _accessesService;
            }
        }

        protected IElectronicKeysService ElectronicKeysService
        {
            get
            {
                if (_electronicKeysService == null)
                {
                    _electronicKeysService = ServiceLocator.Current.GetService<IElectronicKeysService>();
                }

                return _electronicKeysService;
            }
        }

        #endregion
    }
}
