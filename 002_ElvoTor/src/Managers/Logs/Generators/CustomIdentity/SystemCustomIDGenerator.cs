/*
 * Builds a log identity for a system from a fixed label and its SystemNumber, e.g. "Installation:
 * 12". No service lookup is needed because the SystemData is passed in.
 */
using ElvoTor.DataModel;
using ElvoTor.Services.Interfaces;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.Managers.Logs.Generators.CustomIdentity
{
    public class SystemCustomIDGenerator
    {
        public SystemCustomIDGenerator()
        {
        }

        public string GenerateCustomIdentity(SystemData system)
        {
            return "Installation: " + system.SystemNumber;
        }
    }
}
