using ElvoTor.DataModel;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Services.Interfaces;

namespace ElvoTor.Utils.LazyFinders
{
    /// <summary>
    /// Looks up remote programming devices by system and ID through the remote PDs service,
    /// resolved once and shared by all instances.
    /// </summary>
    public class RemotePDLazyFinder
    {
        private static IRemotePDsService _RemotePDService;

        private static IRemotePDsService RemotePDService
        {
            get
            {
                if (_RemotePDService == null)
                {
                    _RemotePDService = ServiceLocator.Current.GetService<IRemotePDsService>();
                }

                return _RemotePDService;
            }
        }

        public RemotePDLazyFinder()
        {
            
        }

        public RemotePD Get(int idSystem, int id)
        {
            return RemotePDService.GetRemotePDByID(idSystem, id);
        }
    }
}
