/*
 * Bundles the current selection bounds with the lockchart's row and column item collections into
 * one read-only parameter, so the report settings view gets the selection together with the items
 * it refers to.
 */
using ElvoTor.Managers.Parameters.DataModel;
using System.Collections.ObjectModel;

namespace ElvoTor.Parameters.Lockchart
{
    /// <summary>
    /// Current lockchart selection and items, handed to the report settings view.
    /// </summary>
    public class LockchartReportSelectionParameter : ParameterBase
    {
        /// <summary>
        /// Takes X before Y, the reverse of LockchartReportResultParameter. The collections are
        /// stored by reference, not copied, so later changes the caller makes to them show through
        /// HorizontalItems and VerticalItems.
        /// </summary>
        public LockchartReportSelectionParameter(int initialXPoint, int initialYPoint, int finalXPoint, int finalYPoint, ObservableCollection<object> horizontalItems, ObservableCollection<object> verticalItems)
        {
            InitialXPoint = initialXPoint;
            InitialYPoint = initialYPoint;
            FinalXPoint = finalXPoint;
            FinalYPoint = finalYPoint;
            HorizontalItems = horizontalItems;
            VerticalItems = verticalItems;
        }

        public int InitialXPoint { get; private set; }
        public int InitialYPoint { get; private set; }
        public int FinalXPoint { get; private set; }
        public int FinalYPoint { get; private set; }
        public ObservableCollection<object> HorizontalItems { get; private set; }
        public ObservableCollection<object> VerticalItems { get; private set; }
    }
}
