using ElvoTor.DataModel;
using ElvoTor.Services.Interfaces;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.Commands.Updates
{
    /// <summary>
    /// Saves a changed C-Key through its service.
    /// </summary>
    public class UpdateCKeyCommand
    {
        /// <summary>
        /// Saves the C-Key.
        /// </summary>
        public void Execute(CKey cKey)
        {
            ServiceLocator.Current.GetService<ICKeysService>().UpdateCKey(cKey);
        }
    }
}
