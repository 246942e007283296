using ElvoTor.DataModel;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Services.Interfaces;

namespace ElvoTor.Utils.LazyFinders
{
    /// <summary>
    /// Looks up electronic keys by system and ID through the service, resolved once and shared by all
    /// instances.
    /// </summary>
    public class ElectronicKeyLazyFinder
    {
        private static IElectronicKeysService _Service;

        private static IElectronicKeysService Service
        {
            get
            {
                if (_Service == null)
                {
                    _Service = ServiceLocator.Current.GetService<IElectronicKeysService>();
                }

                return _Service;
            }
        }

        public ElectronicKeyLazyFinder()
        {
            
        }

        public ElectronicKey Get(int idSystem, int idElectronicKey)
        {
            return Service.GetElectronicKeyByID(idSystem, idElectronicKey);
        }
    }
}
