using System;
using System.Collections;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using ElvoTor.DataModel.SubModel.Accesses;
using ElvoTor.Types.Lockchart;
using ElvoTor.ViewModels.Fragments.Lockchart;

namespace ElvoTor.CustomControls.Lockchart
{
    /// <summary>
    /// The lockchart: the names of its rows at the left, the names of its columns above and the
    /// accesses painter between them, scrolled a row or a column at a time. Like the search box, it
    /// binds itself to the lockchart view model: its items, selection, orientation and cell click.
    /// </summary>
    public class Lockchart : Grid
    {
        #region Dependency Properties

        public static readonly DependencyProperty VerticalItemsProperty = DependencyProperty.Register(
            nameof(VerticalItems), typeof(IList), typeof(Lockchart), new PropertyMetadata(null, OnItemsChanged));

        public static readonly DependencyProperty HorizontalItemsProperty = DependencyProperty.Register(
            nameof(HorizontalItems), typeof(IList), typeof(Lockchart), new PropertyMetadata(null, OnItemsChanged));

        public static readonly DependencyProperty FlippedProperty = DependencyProperty.Register(
            nameof(Flipped), typeof(bool), typeof(Lockchart), new PropertyMetadata(false));

        public static readonly DependencyProperty SelectedVerticalItemProperty = DependencyProperty.Register(
            nameof(SelectedVerticalItem), typeof(object), typeof(Lockchart), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnSelectionChanged));

        public static readonly DependencyProperty SelectedHorizontalItemProperty = DependencyProperty.Register(
            nameof(SelectedHorizontalItem), typeof(object), typeof(Lockchart), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnSelectionChanged));

        public static readonly DependencyProperty AccessClickCommandProperty = DependencyProperty.Register(
            nameof(AccessClickCommand), typeof(ICommand), typeof(Lockchart));

        #endregion

        #region Fields

        private const int AccessSize = 25;
        private const int HeaderSize = 120;

        private readonly LockchartAccesses accesses = new LockchartAccesses();
        private readonly StackPanel rowHeaders = new StackPanel { ClipToBounds = true };
        private readonly StackPanel columnHeaders = new StackPanel { Orientation = Orientation.Horizontal, ClipToBounds = true };
        private readonly ScrollBar verticalScrollBar = new ScrollBar { Orientation = Orientation.Vertical, Minimum = 1, SmallChange = 1 };
        private readonly ScrollBar horizontalScrollBar = new ScrollBar { Orientation = Orientation.Horizontal, Minimum = 1, SmallChange = 1 };

        #endregion

        #region Constructor

        public Lockchart()
        {
            ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(200) });
            ColumnDefinitions.Add(new ColumnDefinition());
            ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            RowDefinitions.Add(new RowDefinition { Height = new GridLength(HeaderSize) });
            RowDefinitions.Add(new RowDefinition());
            RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            AddChild(columnHeaders, 0, 1);
            AddChild(rowHeaders, 1, 0);
            AddChild(accesses, 1, 1);
            AddChild(verticalScrollBar, 1, 2);
            AddChild(horizontalScrollBar, 2, 1);

            accesses.ClipToBounds = true;
            accesses.Initialize(this, AccessSize, 6, 1);
            accesses.SizeChanged += (sender, e) => Refresh();
            accesses.MouseLeftButtonDown += Accesses_MouseLeftButtonDown;
            accesses.MouseWheel += (sender, e) => verticalScrollBar.Value -= Math.Sign(e.Delta) * 3;
            verticalScrollBar.ValueChanged += (sender, e) => { accesses.FirstRow = (int)e.NewValue; UpdateHeaders(); };
            horizontalScrollBar.ValueChanged += (sender, e) => { accesses.FirstColumn = (int)e.NewValue; UpdateHeaders(); };

            SetBinding(VerticalItemsProperty, new Binding("VerticalItems"));
            SetBinding(HorizontalItemsProperty, new Binding("HorizontalItems"));
            SetBinding(FlippedProperty, new Binding("Flipped"));
            SetBinding(SelectedVerticalItemProperty, new Binding("SelectedVerticalItem"));
            SetBinding(SelectedHorizontalItemProperty, new Binding("SelectedHorizontalItem"));
            SetBinding(AccessClickCommandProperty, new Binding("ChangeAccessCommand"));
        }

        #endregion

        #region Properties

        /// <summary>
        /// The rows: the keys, or the cylinders when flipped.
        /// </summary>
        public IList VerticalItems
        {
            get { return (IList)GetValue(VerticalItemsProperty); }
            set { SetValue(VerticalItemsProperty, value); }
        }

        /// <summary>
        /// The columns: the cylinders, or the keys when flipped.
        /// </summary>
        public IList HorizontalItems
        {
            get { return (IList)GetValue(HorizontalItemsProperty); }
            set { SetValue(HorizontalItemsProperty, value); }
        }

        public bool Flipped
        {
            get { return (bool)GetValue(FlippedProperty); }
            set { SetValue(FlippedProperty, value); }
        }

        public object SelectedVerticalItem
        {
            get { return GetValue(SelectedVerticalItemProperty); }
            set { SetValue(SelectedVerticalItemProperty, value); }
        }

        public object SelectedHorizontalItem
        {
            get { return GetValue(SelectedHorizontalItemProperty); }
            set { SetValue(SelectedHorizontalItemProperty, value); }
        }

        /// <summary>
        /// Run on a click on a cell, once the cell's row and column are selected, with the half of
        /// the cell clicked: side A on the left, side B on the right.
        /// </summary>
        public ICommand AccessClickCommand
        {
            get { return (ICommand)GetValue(AccessClickCommandProperty); }
            set { SetValue(AccessClickCommandProperty, value); }
        }

        /// <summary>
        /// One cell is selected at a time: the selection spans the positions 0 to 0 and is never
        /// inverted.
        /// </summary>
        public int FirstVerticalItemYPos { get; }

        public int LastVerticalItemYPos { get; }

        public int FirstHorizontalItemXPos { get; }

        public int LastHorizontalItemXPos { get; }

        public bool VerticalInvertedSelection { get; }

        public bool HorizontalInvertedSelection { get; }

        #endregion

        #region Public Methods

        /// <summary>
        /// The accesses of the cells from the 1-based first to last column and row, indexed
        /// [column, row] from the first ones, as the view model gives them.
        /// </summary>
        public AccessTypes[,] AskForAccesses(int firstColumn, int firstRow, int lastColumn, int lastRow)
        {
            AccessTypes[,] cells = new AccessTypes[lastColumn - firstColumn + 1, lastRow - firstRow + 1];
            ViewModelFragmentLockchart viewModel = DataContext as ViewModelFragmentLockchart;

            for (int column = firstColumn; column <= lastColumn; column++)
            {
                for (int row = firstRow; row <= lastRow; row++)
                {
                    cells[column - firstColumn, row - firstRow] = viewModel == null ? AccessTypes.GetEmpty() : viewModel.GetAccess(VerticalItems[row - 1], HorizontalItems[column - 1]);
                }
            }

            return cells;
        }

        /// <summary>
        /// The size the painter has to draw the cells in.
        /// </summary>
        public Size GetAccessesRegionSize()
        {
            return new Size(accesses.ActualWidth, accesses.ActualHeight);
        }

        /// <summary>
        /// Scrolls the row of the 0-based index to the top, as far as the rows go.
        /// </summary>
        public void ScrollToItem(int index)
        {
            verticalScrollBar.Value = index + 1;
        }

        /// <summary>
        /// Fits the scroll bars to the items and the room, then redraws the cells and the names.
        /// </summary>
        public void Refresh()
        {
            int rows = (int)(accesses.ActualHeight / AccessSize);
            int columns = (int)(accesses.ActualWidth / AccessSize);

            verticalScrollBar.Maximum = Math.Max(1, (VerticalItems?.Count ?? 0) - rows + 1);
            verticalScrollBar.ViewportSize = rows;
            verticalScrollBar.LargeChange = Math.Max(1, rows);
            horizontalScrollBar.Maximum = Math.Max(1, (HorizontalItems?.Count ?? 0) - columns + 1);
            horizontalScrollBar.ViewportSize = columns;
            horizontalScrollBar.LargeChange = Math.Max(1, columns);

            accesses.RefreshAccessesArea();
            UpdateHeaders();
        }

        #endregion

        #region Private Methods

        private void AddChild(UIElement element, int row, int column)
        {
            SetRow(element, row);
            SetColumn(element, column);
            Children.Add(element);
        }

        /// <summary>
        /// Names the rows and columns from the first one shown, as many as the cells take.
        /// </summary>
        private void UpdateHeaders()
        {
            rowHeaders.Children.Clear();
            for (int row = accesses.FirstRow - 1; VerticalItems != null && row < VerticalItems.Count && (row - accesses.FirstRow + 1) * AccessSize < accesses.ActualHeight; row++)
            {
                rowHeaders.Children.Add(NewHeader(VerticalItems[row], false));
            }

            columnHeaders.Children.Clear();
            for (int column = accesses.FirstColumn - 1; HorizontalItems != null && column < HorizontalItems.Count && (column - accesses.FirstColumn + 1) * AccessSize < accesses.ActualWidth; column++)
            {
                columnHeaders.Children.Add(NewHeader(HorizontalItems[column], true));
            }
        }

        private static TextBlock NewHeader(object item, bool rotated)
        {
            TextBlock header = new TextBlock { Height = AccessSize, Padding = new Thickness(4, 4, 4, 0), TextTrimming = TextTrimming.CharacterEllipsis };
            header.SetBinding(TextBlock.TextProperty, new Binding("Name") { Source = item });
            if (rotated)
            {
                header.Width = HeaderSize;
                header.LayoutTransform = new RotateTransform(-90);
            }

            return header;
        }

        #endregion

        #region Events

        private static void OnItemsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Lockchart lockchart = (Lockchart)d;
            if (e.OldValue is INotifyCollectionChanged oldItems)
            {
                oldItems.CollectionChanged -= lockchart.Items_CollectionChanged;
            }
            if (e.NewValue is INotifyCollectionChanged newItems)
            {
                newItems.CollectionChanged += lockchart.Items_CollectionChanged;
            }

            lockchart.Refresh();
        }

        private static void OnSelectionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((Lockchart)d).accesses.InvalidateVisual();
        }

        private void Items_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            Refresh();
        }

        /// <summary>
        /// Selects the row and the column of the cell clicked and runs the click command on it.
        /// </summary>
        private void Accesses_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Point point = e.GetPosition(accesses);
            int row = accesses.FirstRow - 1 + (int)(point.Y / AccessSize);
            int column = accesses.FirstColumn - 1 + (int)(point.X / AccessSize);
            if (VerticalItems == null || HorizontalItems == null || row >= VerticalItems.Count || column >= HorizontalItems.Count)
                return;

            SetCurrentValue(SelectedVerticalItemProperty, VerticalItems[row]);
            SetCurrentValue(SelectedHorizontalItemProperty, HorizontalItems[column]);
            LockchartAccessSide side = point.X % AccessSize < AccessSize / 2 ? LockchartAccessSide.A : LockchartAccessSide.B;
            if (AccessClickCommand != null && AccessClickCommand.CanExecute(side))
            {
                AccessClickCommand.Execute(side);
            }

            accesses.RefreshAccessesArea();
        }

        #endregion
    }
}
