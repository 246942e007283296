using ElvoTor.DataModel;
using ElvoTor.Services.Interfaces;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.Commands.Updates
{
    /// <summary>
    /// Saves a changed electronic key through its service.
    /// </summary>
    public class UpdateElectronicKeyCommand
    {
        /// <summary>
        /// Saves the electronic key.
        /// </summary>
        public void Execute(ElectronicKey electronicKey)
        {
            ServiceLocator.Current.GetService<IElectronicKeysService>().UpdateElectronicKey(electronicKey);
        }
    }
}
