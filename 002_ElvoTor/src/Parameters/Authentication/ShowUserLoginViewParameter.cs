using ElvoTor.DataModel;
using ElvoTor.Managers.Parameters.DataModel;

namespace ElvoTor.Parameters.Authentication
{
    /// <summary>
    /// Opens the user login view for the given system.
    /// </summary>
    public class ShowUserLoginViewParameter : ParameterBase
    {
        public ShowUserLoginViewParameter(SystemData systemData)
        {
            SystemData = systemData;
        }

        public SystemData SystemData { get; private set; }
    }
}
