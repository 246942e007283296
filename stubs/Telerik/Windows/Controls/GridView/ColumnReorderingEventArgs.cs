// Stand-in for Telerik's column reordering event data (Telerik UI for WPF is served by no registry
// here).
namespace Telerik.Windows.Controls.GridView
{
    using System;

    /// <summary>
    /// A user is dragging a grid column to another position; Cancel keeps it where it is.
    /// </summary>
    public class ColumnReorderingEventArgs : EventArgs
    {
        public ColumnReorderingEventArgs(GridViewColumn column, int newDisplayIndex)
        {
            Column = column;
            NewDisplayIndex = newDisplayIndex;
        }

        public GridViewColumn Column { get; }

        public int NewDisplayIndex { get; }

        public bool Cancel { get; set; }
    }
}
