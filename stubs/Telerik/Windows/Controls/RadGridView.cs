// Stand-in for Telerik's RadGridView (Telerik UI for WPF is served by no registry here), built on
// WPF's DataGrid: its own column type and the sorting, reordering, resizing and data-loaded events
// that the program handles.
namespace Telerik.Windows.Controls
{
    using System;
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Threading;
    using Telerik.Windows.Controls.GridView;

    /// <summary>
    /// A data grid whose columns are <see cref="GridViewColumn"/>s.
    /// </summary>
    public class RadGridView : DataGrid
    {
        #region Fields

        private int reorderingStartIndex = -1;
        private GridViewLength resizeStartWidth;

        #endregion

        #region Constructor

        public RadGridView()
        {
            Columns = new ObservableCollection<GridViewColumn>();
            Columns.CollectionChanged += Columns_CollectionChanged;
            // Telerik's RadGridView generates columns by default; this stub turns that off, so
            // only columns added through Columns are shown.
            AutoGenerateColumns = false;

            AddHandler(Thumb.DragStartedEvent, new DragStartedEventHandler(Gripper_DragStarted));
            AddHandler(Thumb.DragCompletedEvent, new DragCompletedEventHandler(Gripper_DragCompleted));
            base.Loaded += (s, e) => RaiseColumnsLoaded(Columns.ToList());
        }

        #endregion

        #region Events

        public new event EventHandler<GridViewSortingEventArgs> Sorting;

        public event EventHandler<ColumnWidthChangedEventArgs> ColumnWidthChanged;

        public new event EventHandler<ColumnReorderingEventArgs> ColumnReordering;

        /// <summary>
        /// Raised each time the grid gets new rows to show.
        /// </summary>
        public event EventHandler<EventArgs> DataLoaded;

        #endregion

        #region Properties

        /// <summary>
        /// Telerik's Columns is a GridViewColumnCollection; here it is an ObservableCollection
        /// whose changes are copied into the DataGrid's own column list.
        /// </summary>
        public new ObservableCollection<GridViewColumn> Columns { get; }

        #endregion

        #region Methods

        /// <summary>
        /// Reads the rows again from the bound source.
        /// </summary>
        public void Rebind()
        {
            GetBindingExpression(ItemsSourceProperty)?.UpdateTarget();
            Items.Refresh();
        }

        private void Columns_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                base.Columns.Clear();
                return;
            }

            if (e.OldItems != null)
            {
                foreach (GridViewColumn column in e.OldItems)
                {
                    base.Columns.Remove(column);
                    column.DataControl = null;
                }
            }

            if (e.NewItems != null)
            {
                foreach (GridViewColumn column in e.NewItems)
                {
                    column.DataControl = this;
                    base.Columns.Add(column);
                }

                if (IsLoaded)
                    RaiseColumnsLoaded(e.NewItems.Cast<GridViewColumn>().ToList());
            }
        }

        private void RaiseColumnsLoaded(System.Collections.Generic.List<GridViewColumn> columns)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Loaded, new Action(() => columns.ForEach(c => c.RaiseLoaded())));
        }

        /// <summary>
        /// Clicks cycle None, Ascending, Descending; a Sorting handler that cancels sorts the rows
        /// itself and the column shows the state it chose.
        /// </summary>
        protected override void OnSorting(DataGridSortingEventArgs eventArgs)
        {
            var column = eventArgs.Column as GridViewColumn;
            if (column == null)
            {
                base.OnSorting(eventArgs);
                return;
            }

            var oldState = column.SortingState;
            var newState = oldState == SortingState.None ? SortingState.Ascending : oldState == SortingState.Ascending ? SortingState.Descending : SortingState.None;
            var args = new GridViewSortingEventArgs(this, column, oldState, newState);
            Sorting?.Invoke(this, args);

            if (args.Cancel)
            {
                eventArgs.Handled = true;
                column.SortingState = args.NewSortingState;
                return;
            }

            base.OnSorting(eventArgs);
        }

        protected override void OnColumnReordering(DataGridColumnReorderingEventArgs e)
        {
            reorderingStartIndex = e.Column.DisplayIndex;
            base.OnColumnReordering(e);
        }

        /// <summary>
        /// The column is put back at its old index while ColumnReordering runs, so handlers see the
        /// old DisplayIndex; it moves only when no handler cancels.
        /// </summary>
        protected override void OnColumnReordered(DataGridColumnEventArgs e)
        {
            base.OnColumnReordered(e);

            var column = e.Column as GridViewColumn;
            if (column == null || reorderingStartIndex < 0)
                return;

            int newIndex = column.DisplayIndex;
            column.DisplayIndex = reorderingStartIndex;
            reorderingStartIndex = -1;

            var args = new ColumnReorderingEventArgs(column, newIndex);
            ColumnReordering?.Invoke(this, args);

            if (!args.Cancel && base.Columns.Contains(column))
                column.DisplayIndex = newIndex;
        }

        private void Gripper_DragStarted(object sender, DragStartedEventArgs e)
        {
            var header = (e.OriginalSource as Thumb)?.TemplatedParent as DataGridColumnHeader;
            if (header?.Column is GridViewColumn column)
                resizeStartWidth = column.Width;
        }

        private void Gripper_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            var header = (e.OriginalSource as Thumb)?.TemplatedParent as DataGridColumnHeader;
            if (header?.Column is GridViewColumn column)
                ColumnWidthChanged?.Invoke(this, new ColumnWidthChangedEventArgs(column, resizeStartWidth, column.Width));
        }

        protected override void OnItemsSourceChanged(System.Collections.IEnumerable oldValue, System.Collections.IEnumerable newValue)
        {
            base.OnItemsSourceChanged(oldValue, newValue);

            if (newValue != null)
                DataLoaded?.Invoke(this, EventArgs.Empty);
        }

        #endregion
    }
}
