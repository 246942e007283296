namespace ElvoTor.StyleSelectors
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Chooses the style of a list column's editor: the "ColumnsEditor" resource where the
    /// application has one, else the default text box.
    /// </summary>
    public class EditorStyleSelector : StyleSelector
    {
        public override Style SelectStyle(object item, DependencyObject container)
        {
            return Application.Current?.TryFindResource("ColumnsEditor") as Style;
        }
    }
}
