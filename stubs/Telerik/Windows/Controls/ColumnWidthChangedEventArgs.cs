// Stand-in for Telerik's column width event data (Telerik UI for WPF is served by no registry here).
namespace Telerik.Windows.Controls
{
    using System;

    /// <summary>
    /// A user resized a grid column.
    /// </summary>
    public class ColumnWidthChangedEventArgs : EventArgs
    {
        public ColumnWidthChangedEventArgs(GridViewColumn column, GridViewLength originalWidth, GridViewLength newWidth)
        {
            Column = column;
            OriginalWidth = originalWidth;
            NewWidth = newWidth;
        }

        public GridViewColumn Column { get; }

        public GridViewLength OriginalWidth { get; }

        public GridViewLength NewWidth { get; }
    }
}
