/*
 * Hands the typed password on as the ProtectedString given, behind a private setter, so receivers
 * can read it but cannot replace it.
 */
using ElvoTor.Managers.Parameters.DataModel;
using ElvoTor.Utils.Security;

namespace ElvoTor.Parameters.MigrateImportRestore
{
    /// <summary>
    /// Password typed in the password view.
    /// </summary>
    public class GetSetPasswordParameter : ParameterBase
    {
        public GetSetPasswordParameter(ProtectedString password)
        {
            Password = password;
        }

        public ProtectedString Password { get; private set; }
    }
}
