using ElvoTor.DataModel;
using ElvoTor.Managers.Parameters.DataModel;
using ElvoTor.Types.Authentication;

namespace ElvoTor.Parameters.Authentication
{
    /// <summary>
    /// Result of the user login view and the user that logged in.
    /// </summary>
    public class AuthenticationCredentialsResultParameter : ParameterBase
    {
        public AuthenticationCredentialsResultParameter(UserAuthenticationResult userAuthenticationResult, User user)
        {
            UserAuthenticationResult = userAuthenticationResult;
            User = user;
        }

        public UserAuthenticationResult UserAuthenticationResult { get; private set; }
        public User User { get; private set; }
    }
}
