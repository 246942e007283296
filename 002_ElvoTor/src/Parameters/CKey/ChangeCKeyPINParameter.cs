using ElvoTor.Managers.Parameters.DataModel;
using ElvoTor.Utils.Security;

namespace ElvoTor.Parameters.CKey
{
    /// <summary>
    /// Current and new PIN typed in the change PIN view.
    /// </summary>
    public class ChangeCKeyPINParameter : ParameterBase
    {
        public ChangeCKeyPINParameter(ProtectedString currentPIN, ProtectedString newPIN)
        {
            CurrentPIN = currentPIN;
            NewPIN = newPIN;
        }

        public ProtectedString CurrentPIN { get; private set; }
        public ProtectedString NewPIN { get; private set; }
    }
}
