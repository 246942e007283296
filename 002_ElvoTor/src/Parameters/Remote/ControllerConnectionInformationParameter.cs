using ElvoTor.Managers.Parameters.DataModel;

namespace ElvoTor.Parameters.Remote
{
    /// <summary>
    /// Address of a controller found on the network.
    /// </summary>
    public class ControllerConnectionInformationParameter : ParameterBase
    {
        public ControllerConnectionInformationParameter(string address, bool found)
        {
            Address = address;
            Found = found;
        }

        public string Address { get; private set; }
        public bool Found { get; private set; }
    }
}
