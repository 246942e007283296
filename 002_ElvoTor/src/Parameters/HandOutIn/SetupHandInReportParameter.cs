using ElvoTor.Managers.Parameters.DataModel;

namespace ElvoTor.Parameters.HandOutIn
{
    /// <summary>
    /// Whether a report is shown after the hand-in.
    /// </summary>
    public class SetupHandInReportParameter : ParameterBase
    {
        public SetupHandInReportParameter(bool showReport)
        {
            ShowReport = showReport;
        }

        public bool ShowReport { get; private set; }
    }
}
