using ElvoTor.Managers.Parameters.DataModel;

namespace ElvoTor.Parameters.Events
{
    /// <summary>
    /// Element whose event logs are shown.
    /// </summary>
    public class ShowEventLogsParameter : ParameterBase
    {
        public ShowEventLogsParameter(object element)
        {
            Element = element;
        }

        public object Element { get; private set; }
    }
}
