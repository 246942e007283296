/*
 * Produces the hand-in log identity of an electronic key and its person by delegating to
 * HandOutElectronicKeyCustomIDGenerator.
 */
using ElvoTor.CLIQApi.Types;
using ElvoTor.CLIQ.CLIQObjects;
using ElvoTor.DataModel;
using ElvoTor.Utils.Persons;
using ElvoTor.Services.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Managers.Logs.Types;
using ElvoTor.Managers.Logs.LogBusinessDataModel;

namespace ElvoTor.Managers.Logs.Generators.CustomIdentity
{
    public class HandInElectronicKeyCustomIDGenerator
    {
        public HandInElectronicKeyCustomIDGenerator()
        {
        }

        public string GenerateCustomIdentity(ElectronicKey electronicKey, Person person)
        {
            // Creates a new hand-out generator on each call. That generator reads configuration
            // and system services through ServiceLocator, so those services must also be
            // registered for hand-in logging.
            return new HandOutElectronicKeyCustomIDGenerator().GenerateCustomIdentity(electronicKey, person);
        }
    }
}
