/*
 * Enumerates column data model kinds, with Unknown as the zero default.
 */
namespace ElvoTor.UIModel.Columns {
    public enum ColumnsDataModelType {
        Unknown = 0,
        Binding = 1,
    }
}
