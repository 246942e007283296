/*
 * Produces the hand-in log identity for a CKey by delegating to HandOutCKeyCustomIDGenerator, so
 * hand-in and hand-out entries carry identical text.
 */
using ElvoTor.DataModel;
using ElvoTor.Utils.Persons;

namespace ElvoTor.Managers.Logs.Generators.CustomIdentity
{
    public class HandInCKeyCustomIDGenerator
    {
        public HandInCKeyCustomIDGenerator()
        {
            
        }

        public string GenerateCustomIdentity(CKey cKey, User user)
        {
            return new HandOutCKeyCustomIDGenerator().GenerateCustomIdentity(cKey, user);
        }
    }
}
