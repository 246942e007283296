using ElvoTor.Managers.Parameters.DataModel;

namespace ElvoTor.Parameters.General
{
    /// <summary>
    /// COM port chosen in the select COM port view.
    /// </summary>
    public class ComPortSelectedParameter : ParameterBase
    {
        public ComPortSelectedParameter(string comPort)
        {
            ComPort = comPort;
        }

        public string ComPort { get; private set; }
    }
}
