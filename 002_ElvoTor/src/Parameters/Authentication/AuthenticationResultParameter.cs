using ElvoTor.Managers.Parameters.DataModel;
using ElvoTor.Utils.Security;

namespace ElvoTor.Parameters.Authentication
{
    /// <summary>
    /// PIN or PUK typed in the login or type PIN view.
    /// </summary>
    public class AuthenticationResultParameter : ParameterBase
    {
        public AuthenticationResultParameter(ProtectedString pinOrPUK)
        {
            PINOrPUK = pinOrPUK;
        }

        public ProtectedString PINOrPUK { get; private set; }
    }
}
