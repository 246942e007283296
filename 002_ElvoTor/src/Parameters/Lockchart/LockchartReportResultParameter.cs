/*
 * Carries the rectangle chosen in the lockchart for the report: the first and last row (Y) and
 * column (X) positions. They are fixed by the constructor and read-only outside the class.
 */
using ElvoTor.Managers.Parameters.DataModel;

namespace ElvoTor.Parameters.Lockchart
{
    /// <summary>
    /// Area of the lockchart chosen for the report.
    /// </summary>
    public class LockchartReportResultParameter : ParameterBase
    {
        /// <summary>
        /// Takes the Y bounds before the X bounds, the reverse of
        /// LockchartReportSelectionParameter, so positional callers must keep this order.
        /// </summary>
        public LockchartReportResultParameter(int initialYPoint, int finalYPoint, int initialXPoint, int finalXPoint)
        {
            InitialYPoint = initialYPoint;
            FinalYPoint = finalYPoint;
            InitialXPoint = initialXPoint;
            FinalXPoint = finalXPoint;
        }

        public int InitialYPoint { get; private set; }
        public int FinalYPoint { get; private set; }
        public int InitialXPoint { get; private set; }
        public int FinalXPoint { get; private set; }
    }
}
