using ElvoTor.Managers.Parameters.DataModel;
using ElvoTor.Utils.Security;

namespace ElvoTor.Parameters.CKey
{
    /// <summary>
    /// PUK and new PIN typed in the reset PIN view.
    /// </summary>
    public class ResetCKeyPINParameter : ParameterBase
    {
        public ResetCKeyPINParameter(ProtectedString puk, ProtectedString newPIN)
        {
            PUK = puk;
            NewPIN = newPIN;
        }

        public ProtectedString PUK { get; private set; }
        public ProtectedString NewPIN { get; private set; }
    }
}
