using ElvoTor.Managers.Parameters.DataModel;
using ElvoTor.UIModel.Columns;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Reflection;

namespace ElvoTor.Parameters.Columns
{
    /// <summary>
    /// Opens the select columns view for a section, with the fields the current search matched.
    /// </summary>
    public class ColumnsSectionParameter : ParameterBase
    {
        public ColumnsSectionParameter(ColumnsSection section, Dictionary<PropertyInfo, ObservableCollection<string>> fieldsAfected)
        {
            Section = section;
            FieldsAfected = fieldsAfected;
        }

        public ColumnsSection Section { get; private set; }
        public Dictionary<PropertyInfo, ObservableCollection<string>> FieldsAfected { get; private set; }
    }
}
