using ElvoTor.Managers.Parameters.DataModel;

namespace ElvoTor.Parameters.Reports
{
    /// <summary>
    /// Opens the report options view for the given element.
    /// </summary>
    public class SetupReportOptionsParameter : ParameterBase
    {
        public SetupReportOptionsParameter(object element)
        {
            Element = element;
        }

        public object Element { get; private set; }
    }
}
