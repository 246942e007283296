using ElvoTor.Managers.Parameters.DataModel;

namespace ElvoTor.Parameters.Reports
{
    /// <summary>
    /// Whether the report shows all elements.
    /// </summary>
    public class SetupReportShowAllParameter : ParameterBase
    {
        public SetupReportShowAllParameter(bool showAll)
        {
            ShowAll = showAll;
        }

        public bool ShowAll { get; private set; }
    }
}
