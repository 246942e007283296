/*
 * Declares one check: whether an editor may be shown for a field of a data object.
 */
namespace ElvoTor.UIModel.Columns.CellEditorHandlers {
    public interface ICellEditionHandler {
        bool CanShowEditor(object data, int fieldID);
    }
}
