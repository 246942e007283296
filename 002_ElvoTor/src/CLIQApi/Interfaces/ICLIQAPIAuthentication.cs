using ElvoTor.CLIQApi.Types;
using ElvoTor.Utils.Security;

namespace ElvoTor.CLIQApi.Interfaces
{
    /// <summary>
    /// Authentication of the keys on the ports of the programming device
    /// </summary>
    public interface ICLIQAPIAuthentication
    {
        /// <summary>
        /// Authenticates a C-Key with its PIN or PUK
        /// </summary>
        CLIQAPICKeyAuthenticationResult AuthenticateCKey(CLIQAPIPDPort pdPort, ProtectedString pinOrPUK);

        /// <summary>
        /// Authenticates a C-Key with its PIN or PUK and its KSWID
        /// </summary>
        CLIQAPICKeyAuthenticationResult AuthenticateCKey(CLIQAPIPDPort pdPort, ProtectedString pinOrPUK, ProtectedBytes kswid);

        /// <summary>
        /// Authenticates the element on the port through the authenticated C-Key
        /// </summary>
        CLIQAPIIndirectAuthenticationResult AuthenticateIndirect(CLIQAPIPDPort pdPort);
    }
}
