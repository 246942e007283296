// Stand-in for Telerik's grid sorting event data (Telerik UI for WPF is served by no registry here).
namespace Telerik.Windows.Controls
{
    using System;

    /// <summary>
    /// A column header was clicked to sort. A handler that sorts the rows itself sets Cancel; the
    /// column then shows NewSortingState.
    /// </summary>
    public class GridViewSortingEventArgs : EventArgs
    {
        public GridViewSortingEventArgs(RadGridView dataControl, GridViewColumn column, SortingState oldSortingState, SortingState newSortingState)
        {
            DataControl = dataControl;
            Column = column;
            OldSortingState = oldSortingState;
            NewSortingState = newSortingState;
        }

        public RadGridView DataControl { get; }

        public GridViewColumn Column { get; }

        public SortingState OldSortingState { get; }

        public SortingState NewSortingState { get; set; }

        public bool Cancel { get; set; }
    }
}
