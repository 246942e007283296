/*
 * Builds a log identity for a user as the user's Name after a "User: " label.
 */
using ElvoTor.DataModel;

namespace ElvoTor.Managers.Logs.Generators.CustomIdentity
{
    public class UserCustomIDGenerator
    {
        public UserCustomIDGenerator()
        {
        }

        public string GenerateCustomIdentity(User user)
        {
            return "User: " + user.Name;
        }
    }
}
