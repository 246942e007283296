namespace ElvoTor.CustomControls
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using ElvoTor.UIModel.Columns.CellEditorHandlers;
    using Telerik.Windows.Controls;

    /// <summary>
    /// A list column whose cells open an editor only where its cell edition handler allows it for
    /// the row and the column's field (the column's Tag).
    /// </summary>
    public class GridViewCustomColumn : GridViewDataColumn
    {
        #region Private Fields
        private readonly ICellEditionHandler cellEditionHandler;
        #endregion

        #region Constructor
        public GridViewCustomColumn(Type cellEditorHandlerType)
        {
            if (cellEditorHandlerType != null)
            {
                cellEditionHandler = (ICellEditionHandler)Activator.CreateInstance(cellEditorHandlerType);
            }
        }
        #endregion

        #region Protected Methods
        protected override FrameworkElement GenerateEditingElement(DataGridCell cell, object dataItem)
        {
            if (cellEditionHandler != null && Tag is int && !cellEditionHandler.CanShowEditor(dataItem, (int)Tag))
            {
                return GenerateElement(cell, dataItem);
            }

            return base.GenerateEditingElement(cell, dataItem);
        }
        #endregion
    }
}
