using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Reflection;

namespace ElvoTor.UIModel.Columns
{
    /// <summary>
    /// The columns shown by one list grid, in display order.
    /// </summary>
    public class ColumnsDataModel
    {
        #region Constructors

        public ColumnsDataModel(ColumnsSection collection)
            : this(collection, new ObservableCollection<ColumnsInformation>())
        {
        }

        public ColumnsDataModel(ColumnsSection collection, ObservableCollection<ColumnsInformation> fields)
        {
            Collection = collection;
            Fields = fields;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Grid the columns belong to.
        /// </summary>
        public ColumnsSection Collection { get; set; }

        /// <summary>
        /// Columns in display order.
        /// </summary>
        public ObservableCollection<ColumnsInformation> Fields { get; set; }

        /// <summary>
        /// Set while a column move is being handled.
        /// </summary>
        public bool IsReordering { get; set; }

        /// <summary>
        /// Row properties matched by the current search, with the texts found in each.
        /// </summary>
        public Dictionary<PropertyInfo, ObservableCollection<string>> FieldsAfected { get; set; }

        #endregion

        #region Public methods

        public int GetNumFields()
        {
            return Fields.Count;
        }

        /// <summary>
        /// Column at the given position, counted from 1; null outside the list.
        /// </summary>
        public ColumnsInformation GetFieldInfo(int position)
        {
            if (position < 1 || position > Fields.Count)
                return null;

            return Fields[position - 1];
        }

        #endregion
    }
}
