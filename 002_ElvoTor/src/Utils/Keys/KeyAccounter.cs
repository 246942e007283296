/*
 * Counts the physical keys of a system. It adds the number of mechanical keys to the number of
 * electronic keys that the two services return for the given system id.
 */
using ElvoTor.Context;
using ElvoTor.CLIQApi.Interfaces;
using ElvoTor.CLIQApi.Utils;
using ElvoTor.DataModel;
using ElvoTor.Managers.Parameters;
using ElvoTor.Managers.Parameters.Interfaces;
using ElvoTor.Parameters.Keys;
using ElvoTor.Services.Interfaces;
using ElvoTor.UIModel.Lockchart;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.CLIQApi.Parts.DataModel;
using ElvoTor.CLIQApi.Types;
using ElvoTor.Types;
using ElvoTor.Types.Keys;

namespace ElvoTor.Utils.Keys
{
    public class KeyAccounter
    {
        public int AccountRealKeys(int idSystem)
        {
            // Both services are resolved from the service locator on every call, and nothing is
            // cached between calls.
            var MechanicalKeysService = ServiceLocator.Current.GetService<IMechanicalKeysService>();
            var ElectronicKeysService = ServiceLocator.Current.GetService<IElectronicKeysService>();

            return MechanicalKeysService.GetMechanicalKeysBySystem(idSystem).Count +
                ElectronicKeysService.GetElectronicKeysBySystem(idSystem).Count;
        }
    }
}
