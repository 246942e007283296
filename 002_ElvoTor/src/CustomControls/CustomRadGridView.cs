namespace ElvoTor.CustomControls
{
    using System.Windows.Data;
    using Telerik.Windows.Controls;

    /// <summary>
    /// The program's list grid: it shows the DataItems of its view model and keeps its
    /// SelectedItem.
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
        }
        #endregion
    }
}
