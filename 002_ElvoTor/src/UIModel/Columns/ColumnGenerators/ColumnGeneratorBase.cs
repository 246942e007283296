using System;
using System.Collections.ObjectModel;
using ElvoTor.Managers.Languages.Interfaces;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.UIModel.Columns.ColumnGenerators
{
    /// <summary>
    /// Builds the columns of one list from the Columns values named with the list's prefix. Each
    /// column binds to the row property named by the rest of the value's name, and its header is
    /// the language text of the value's name.
    /// </summary>
    public abstract class ColumnGeneratorBase
    {
        #region Constants

        private const int DefaultWidth = 100;

        #endregion

        #region Properties

        /// <summary>
        /// Start of the names of the list's Columns values, such as "KeyList_".
        /// </summary>
        protected abstract string FieldPrefix { get; }

        private ILanguageManager LanguageManager
        {
            get
            {
                if (_languageManager == null)
                {
                    _languageManager = ServiceLocator.Current.GetService<ILanguageManager>();
                }

                return _languageManager;
            }
        }
        private ILanguageManager _languageManager;

        #endregion

        #region Public methods

        /// <summary>
        /// Every column the list can show, in the order of their values.
        /// </summary>
        public ObservableCollection<ColumnsInformation> AvailableColumns()
        {
            ObservableCollection<ColumnsInformation> columns = new ObservableCollection<ColumnsInformation>();

            foreach (Columns field in Enum.GetValues(typeof(Columns)))
            {
                string fieldName = field.ToString();
                if (!fieldName.StartsWith(FieldPrefix))
                    continue;

                columns.Add(new ColumnsInformation
                {
                    Field = field,
                    Name = LanguageManager[fieldName],
                    FieldType = ColumnsDataModelType.Binding,
                    BindingPath = fieldName.Substring(FieldPrefix.Length),
                    IsReorderable = true,
                    IsResizable = true,
                    IsReadOnly = true,
                    Width = DefaultWidth
                });
            }

            return columns;
        }

        /// <summary>
        /// Columns shown to a user who has not chosen any: all of them.
        /// </summary>
        public ObservableCollection<ColumnsInformation> DefaultColumns()
        {
            return AvailableColumns();
        }

        #endregion
    }
}
