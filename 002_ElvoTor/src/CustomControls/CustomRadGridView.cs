namespace ElvoTor.CustomControls
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Input;
    using ElvoTor.CustomControls.AttachedProperties;
    using Telerik.Windows.Controls;

    /// <summary>
    /// The program's list grid: it shows the DataItems of its view model in the user's ListColumns
    /// and keeps its SelectedItem. A row's double-click runs RowDoubleClickCommand, its right-click
    /// RowContextMenuCommand, each with the row's item, once the row is selected.
    /// </summary>
    public class CustomRadGridView : RadGridView
    {
        #region Dependency Properties
        public static readonly DependencyProperty RowDoubleClickCommandProperty =
            DependencyProperty.Register(nameof(RowDoubleClickCommand), typeof(ICommand), typeof(CustomRadGridView));

        public static readonly DependencyProperty RowContextMenuCommandProperty =
            DependencyProperty.Register(nameof(RowContextMenuCommand), typeof(ICommand), typeof(CustomRadGridView));
        #endregion

        #region Constructor
        public CustomRadGridView()
        {
            IsReadOnly = true;
            SelectionMode = System.Windows.Controls.DataGridSelectionMode.Single;
            SetBinding(ItemsSourceProperty, new Binding("DataItems"));
            SetBinding(SelectedItemProperty, new Binding("SelectedItem") { Mode = BindingMode.TwoWay });
            SetBinding(ColumnsAttachedProperty.ColumnsProperty, new Binding("ListColumns"));
            SetBinding(ColumnsAttachedProperty.ColumnsChangedCommandProperty, new Binding("ColumnsChangedCommand"));
            AddHandler(MouseRightButtonUpEvent, new MouseButtonEventHandler((sender, e) => ExecuteOnRow(RowContextMenuCommand, e)), true);
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Run with the item of the row double-clicked (its card).
        /// </summary>
        public ICommand RowDoubleClickCommand
        {
            get { return (ICommand)GetValue(RowDoubleClickCommandProperty); }
            set { SetValue(RowDoubleClickCommandProperty, value); }
        }

        /// <summary>
        /// Run with the item of the row right-clicked (its context menu).
        /// </summary>
        public ICommand RowContextMenuCommand
        {
            get { return (ICommand)GetValue(RowContextMenuCommandProperty); }
            set { SetValue(RowContextMenuCommandProperty, value); }
        }
        #endregion

        #region Protected Methods
        protected override void OnMouseDoubleClick(MouseButtonEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            ExecuteOnRow(RowDoubleClickCommand, e);
        }
        #endregion

        #region Private Methods
        private void ExecuteOnRow(ICommand command, MouseButtonEventArgs e)
        {
            DataGridRow row = VisualTreeHelperExt.TryFindParent<DataGridRow>(e.OriginalSource as DependencyObject);

            if (command == null || row == null)
                return;

            SelectedItem = row.Item;
            e.Handled = true;

            if (command.CanExecute(row.Item))
                command.Execute(row.Item);
        }
        #endregion
    }
}
