namespace ElvoTor.StyleSelectors
{
    using System.Windows;
    using System.Windows.Controls;
    using ElvoTor.UIModel.Columns;

    /// <summary>
    /// Chooses the style of the cells of one list column: read-only columns take the
    /// "ReadOnlyCell" resource where the application has one.
    /// </summary>
    public class CellStyleSelector : StyleSelector
    {
        private readonly ColumnsInformation columnsInformation;

        public CellStyleSelector(ColumnsInformation columnsInformation)
        {
            this.columnsInformation = columnsInformation;
        }

        public override Style SelectStyle(object item, DependencyObject container)
        {
            if (columnsInformation != null && columnsInformation.IsReadOnly)
                return Application.Current?.TryFindResource("ReadOnlyCell") as Style;

            return null;
        }
    }
}
