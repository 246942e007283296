using ElvoTor.DataModel;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Services.Interfaces;

namespace ElvoTor.Utils.LazyFinders
{
    /// <summary>
    /// Looks up C-Keys by system and ID through the service, resolved once and shared by all
    /// instances.
    /// </summary>
    public class CKeyLazyFinder
    {
        private static ICKeysService _Service;

        private static ICKeysService Service
        {
            get
            {
                if (_Service == null)
                {
                    _Service = ServiceLocator.Current.GetService<ICKeysService>();
                }

                return _Service;
            }
        }

        public CKeyLazyFinder()
        {
            
        }

        public CKey Get(int idSystem, int idCKey)
        {
            return Service.GetCKeyByID(idSystem, idCKey);
        }
    }
}
