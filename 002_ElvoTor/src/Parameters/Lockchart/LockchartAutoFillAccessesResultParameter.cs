/*
 * ParameterBase describing a rectangle of the lockchart by its initial and final points. It also
 * holds the horizontal and vertical item lists, an edit-mode flag and three access types. All
 * values are fixed by the constructor and read-only afterwards.
 */
using ElvoTor.Managers.Parameters.DataModel;
using ElvoTor.Types.Accesses;
using System.Collections.ObjectModel;

namespace ElvoTor.Parameters.Lockchart
{
    /// <summary>
    /// Area of the lockchart to fill and the access types to fill it with.
    /// </summary>
    public class LockchartAutoFillAccessesResultParameter : ParameterBase
    {
        public LockchartAutoFillAccessesResultParameter(int initialXPoint, int initialYPoint, int finalXPoint, int finalYPoint, ObservableCollection<object> horizontalItems, ObservableCollection<object> verticalItems, bool isEditModeDynamicKeys, AccessType simpleAccessType, AccessType doubleAccessAType, AccessType doubleAccessBType)
        {
            // Points are stored as passed; nothing orders the initial point before the final one,
            // so readers must not assume InitialXPoint <= FinalXPoint or InitialYPoint <=
            // FinalYPoint.
            InitialXPoint = initialXPoint;
            InitialYPoint = initialYPoint;
            FinalXPoint = finalXPoint;
            FinalYPoint = finalYPoint;
            // Both item collections are kept by reference and shared with whoever built the
            // parameter.
            HorizontalItems = horizontalItems;
            VerticalItems = verticalItems;
            IsEditModeDynamicKeys = isEditModeDynamicKeys;
            // Three separate access types are stored: one simple type and two double types, A and
            // B.
            SimpleAccessType = simpleAccessType;
            DoubleAccessAType = doubleAccessAType;
            DoubleAccessBType = doubleAccessBType;
        }

        public int InitialXPoint { get; private set; }
        public int InitialYPoint { get; private set; }
        public int FinalXPoint { get; private set; }
        public int FinalYPoint { get; private set; }
        public ObservableCollection<object> HorizontalItems { get; private set; }
        public ObservableCollection<object> VerticalItems { get; private set; }
        public bool IsEditModeDynamicKeys { get; private set; }
        public AccessType SimpleAccessType { get; private set; }
        public AccessType DoubleAccessAType { get; private set; }
        public AccessType DoubleAccessBType { get; private set; }
    }
}
