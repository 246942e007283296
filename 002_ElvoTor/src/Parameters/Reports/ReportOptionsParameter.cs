/*
 * Carries four independent flags for a report: the electronic and mechanical parts of the A side
 * and of the B side. Nothing ties them together, so every combination, all false included, is
 * accepted and passed on as given.
 */
using ElvoTor.Managers.Parameters.DataModel;

namespace ElvoTor.Parameters.Reports
{
    /// <summary>
    /// Cylinder sides, electronic and mechanical, chosen for a report.
    /// </summary>
    public class ReportOptionsParameter : ParameterBase
    {
        public ReportOptionsParameter(bool aSideChecked, bool aSideMechanicalChecked, bool bSideChecked, bool bSideMechanicalChecked)
        {
            ASideChecked = aSideChecked;
            ASideMechanicalChecked = aSideMechanicalChecked;
            BSideChecked = bSideChecked;
            BSideMechanicalChecked = bSideMechanicalChecked;
        }

        public bool ASideChecked { get; private set; }
        public bool ASideMechanicalChecked { get; private set; }
        public bool BSideChecked { get; private set; }
        public bool BSideMechanicalChecked { get; private set; }
    }
}
