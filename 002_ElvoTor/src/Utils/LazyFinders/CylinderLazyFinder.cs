using ElvoTor.DataModel;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Services.Interfaces;

namespace ElvoTor.Utils.LazyFinders
{
    /// <summary>
    /// Looks up cylinders by system and ID through the service, resolved once and shared by all
    /// instances.
    /// </summary>
    public class CylinderLazyFinder
    {
        private static ICylindersService _Service;

        private static ICylindersService Service
        {
            get
            {
                if (_Service == null)
                {
                    _Service = ServiceLocator.Current.GetService<ICylindersService>();
                }

                return _Service;
            }
        }

        public CylinderLazyFinder()
        {
            
        }

        public Cylinder Get(int idSystem, int idCylinder)
        {
            return Service.GetCylinderByID(idSystem, idCylinder);
        }
    }
}
