using System;

namespace ElvoTor.UIModel.Columns
{
    /// <summary>
    /// One column of a list grid: the field it shows, how it binds and its stored width.
    /// </summary>
    public class ColumnsInformation
    {
        #region Properties

        /// <summary>
        /// Field shown by the column.
        /// </summary>
        public Columns Field { get; set; }

        /// <summary>
        /// Header text.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// How the column gets its value.
        /// </summary>
        public ColumnsDataModelType FieldType { get; set; }

        /// <summary>
        /// Path of the bound property of the row.
        /// </summary>
        public string BindingPath { get; set; }

        public bool IsReorderable { get; set; }

        public bool IsResizable { get; set; }

        public bool IsReadOnly { get; set; }

        /// <summary>
        /// Stored width in pixels.
        /// </summary>
        public int Width { get; set; }

        /// <summary>
        /// First width the grid measured for the column; 0 until then.
        /// </summary>
        public double AutoWidth { get; set; }

        /// <summary>
        /// Set while the grid applies a width change.
        /// </summary>
        public bool IsLoading { get; set; }

        /// <summary>
        /// ICellEditionHandler that decides whether a cell may be edited; null for none.
        /// </summary>
        public Type CellEditorHandlerType { get; set; }

        /// <summary>
        /// IValueConverter applied to the bound value; null for none.
        /// </summary>
        public Type ValueConverterType { get; set; }

        #endregion

        #region Public methods

        public ColumnsInformation CloneEntity()
        {
            return new ColumnsInformation
            {
                Field = this.Field,
                Name = this.Name,
                FieldType = this.FieldType,
                BindingPath = this.BindingPath,
                IsReorderable = this.IsReorderable,
                IsResizable = this.IsResizable,
                IsReadOnly = this.IsReadOnly,
                Width = this.Width,
                AutoWidth = this.AutoWidth,
                IsLoading = this.IsLoading,
                CellEditorHandlerType = this.CellEditorHandlerType,
                ValueConverterType = this.ValueConverterType
            };
        }

        /// <summary>
        /// Two columns are the same when they show the same field.
        /// </summary>
        public override bool Equals(object obj)
        {
            ColumnsInformation other = obj as ColumnsInformation;
            return other != null && other.Field == this.Field;
        }

        public override int GetHashCode()
        {
            return this.Field.GetHashCode();
        }

        #endregion
    }
}
