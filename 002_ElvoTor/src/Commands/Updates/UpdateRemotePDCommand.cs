using ElvoTor.DataModel;
using ElvoTor.Services.Interfaces;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.Commands.Updates
{
    /// <summary>
    /// Saves a changed remote PD through its service.
    /// </summary>
    public class UpdateRemotePDCommand
    {
        /// <summary>
        /// Saves the remote PD.
        /// </summary>
        public void Execute(RemotePD remotePD)
        {
            ServiceLocator.Current.GetService<IRemotePDsService>().UpdateRemotePD(remotePD);
        }
    }
}
