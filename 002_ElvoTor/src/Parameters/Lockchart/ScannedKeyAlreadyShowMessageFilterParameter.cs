using ElvoTor.Managers.Parameters.DataModel;

namespace ElvoTor.Parameters.Lockchart
{
    /// <summary>
    /// Left once the scanned key filter message has been shown.
    /// </summary>
    public class ScannedKeyAlreadyShowMessageFilterParameter : ParameterBase
    {
        public ScannedKeyAlreadyShowMessageFilterParameter()
        {
        }
    }
}
