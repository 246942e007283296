using ElvoTor.DataModel;
using ElvoTor.Managers.Parameters.DataModel;

namespace ElvoTor.Parameters.Authentication
{
    /// <summary>
    /// System chosen in the system list, and whether it was imported.
    /// </summary>
    public class AuthenticationSystemParameter : ParameterBase
    {
        public AuthenticationSystemParameter(bool systemImported, SystemData selectedSystem)
        {
            SystemImported = systemImported;
            SelectedSystem = selectedSystem;
        }

        public bool SystemImported { get; private set; }
        public SystemData SelectedSystem { get; private set; }
    }
}
