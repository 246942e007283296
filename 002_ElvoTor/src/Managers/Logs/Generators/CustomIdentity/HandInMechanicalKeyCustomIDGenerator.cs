/*
 * Produces the hand-in log identity of a mechanical key by delegating to
 * HandOutMechanicalKeyCustomIDGenerator, so any change to that format also shows up in hand-in
 * entries.
 */
using ElvoTor.DataModel;
using ElvoTor.Utils.Persons;

namespace ElvoTor.Managers.Logs.Generators.CustomIdentity
{
    public class HandInMechanicalKeyCustomIDGenerator
    {
        public HandInMechanicalKeyCustomIDGenerator()
        {
        }

        public string GenerateCustomIdentity(MechanicalKey mechanicalKey, Person person)
        {
            return new HandOutMechanicalKeyCustomIDGenerator().GenerateCustomIdentity(mechanicalKey, person);
        }
    }
}
