namespace ElvoTor.CustomControls
{
    using System.Windows.Data;
    using ElvoTor.CustomControls.AttachedProperties;
    using Telerik.Windows.Controls;

    /// <summary>
    /// The program's list grid: it shows the DataItems of its view model in the user's ListColumns
    /// and keeps its SelectedItem.
    /// </summary>
    public class CustomRadGridView : RadGridView
    {
        #region Constructor
        public CustomRadGridView()
        {
            IsReadOnly = true;
            SelectionMode = System.Windows.Controls.DataGridSelectionMode.Single;
            SetBinding(ItemsSourceProperty, new Binding("DataItems"));
            SetBinding(SelectedItemProperty, new Binding("SelectedItem") { Mode = BindingMode.TwoWay });
            SetBinding(ColumnsAttachedProperty.ColumnsProperty, new Binding("ListColumns"));
            SetBinding(ColumnsAttachedProperty.ColumnsChangedCommandProperty, new Binding("ColumnsChangedCommand"));
        }
        #endregion
    }
}
