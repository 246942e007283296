using ElvoTor.DataModel;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Services.Interfaces;

namespace ElvoTor.Utils.LazyFinders
{
    /// <summary>
    /// Looks up key groups by system and ID through the service, resolved once and shared by all
    /// instances.
    /// </summary>
    public class KeyGroupLazyFinder
    {
        private static IKeyGroupsService _Service;

        private static IKeyGroupsService Service
        {
            get
            {
                if (_Service == null)
                {
                    _Service = ServiceLocator.Current.GetService<IKeyGroupsService>();
                }

                return _Service;
            }
        }

        public KeyGroupLazyFinder()
        {
            
        }

        public KeyGroup Get(int idSystem, int idKeyGroup)
        {
            return Service.GetKeyGroupByID(idSystem, idKeyGroup);
        }
    }
}
