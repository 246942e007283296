// Stand-in for Telerik's grid column (Telerik UI for WPF is served by no registry here), built on
// WPF's DataGridTextColumn.
namespace Telerik.Windows.Controls
{
    using System;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// A column of a <see cref="RadGridView"/>.
    /// </summary>
    public class GridViewColumn : DataGridTextColumn
    {
        #region Events

        /// <summary>
        /// Raised once the grid that holds the column is loaded.
        /// </summary>
        public event RoutedEventHandler Loaded;

        #endregion

        #region Properties

        /// <summary>
        /// The grid that holds the column.
        /// </summary>
        public RadGridView DataControl { get; internal set; }

        public object Tag { get; set; }

        public new GridViewLength Width
        {
            get { return new GridViewLength(base.Width); }
            set { base.Width = value.Length; }
        }

        public SortingState SortingState
        {
            get
            {
                if (SortDirection == null)
                    return SortingState.None;

                return SortDirection == System.ComponentModel.ListSortDirection.Ascending ? SortingState.Ascending : SortingState.Descending;
            }
            set
            {
                if (value == SortingState.None)
                    SortDirection = null;
                else
                    SortDirection = value == SortingState.Ascending ? System.ComponentModel.ListSortDirection.Ascending : System.ComponentModel.ListSortDirection.Descending;
            }
        }

        public bool IsSortable
        {
            get { return CanUserSort; }
            set { CanUserSort = value; }
        }

        public bool IsReorderable
        {
            get { return CanUserReorder; }
            set { CanUserReorder = value; }
        }

        public bool IsResizable
        {
            get { return CanUserResize; }
            set { CanUserResize = value; }
        }

        public bool IsFilterable { get; set; }

        public bool ShowColumnWhenGrouped { get; set; }

        public Style HeaderCellStyle
        {
            get { return HeaderStyle; }
            set { HeaderStyle = value; }
        }

        public StyleSelector CellStyleSelector { get; set; }

        public DataTemplateSelector CellTemplateSelector { get; set; }

        #endregion

        #region Methods

        internal void RaiseLoaded()
        {
            Loaded?.Invoke(this, new RoutedEventArgs());
        }

        /// <summary>
        /// The cell shows the template that CellTemplateSelector picks, if any, else the bound text; its
        /// style comes from CellStyleSelector.
        /// </summary>
        protected override FrameworkElement GenerateElement(DataGridCell cell, object dataItem)
        {
            if (CellStyleSelector != null)
                cell.Style = CellStyleSelector.SelectStyle(dataItem, cell);

            DataTemplate template = CellTemplateSelector?.SelectTemplate(dataItem, cell);
            if (template == null)
                return base.GenerateElement(cell, dataItem);

            return new ContentPresenter
            {
                Content = dataItem,
                ContentTemplate = template
            };
        }

        #endregion
    }
}
