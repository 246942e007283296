using ElvoTor.DataModel;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Services.Interfaces;

namespace ElvoTor.Utils.LazyFinders
{
    /// <summary>
    /// Looks up mechanical keys by system and ID through the service, resolved once
    /// and shared by all instances.
    /// </summary>
    public class MechanicalKeyLazyFinder
    {
        private static IMechanicalKeysService _Service;

        private static IMechanicalKeysService Service
        {
            get
            {
                if (_Service == null)
                {
                    _Service = ServiceLocator.Current.GetService<IMechanicalKeysService>();
                }

                return _Service;
            }
        }

        public MechanicalKeyLazyFinder()
        {
            
        }

        public MechanicalKey Get(int idSystem, int idMechanicalKey)
        {
            return Service.GetMechanicalKeyByID(idSystem, idMechanicalKey);
        }
    }
}
