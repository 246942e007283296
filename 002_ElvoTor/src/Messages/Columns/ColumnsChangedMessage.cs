using ElvoTor.Managers.Messages.DataModel;
using ElvoTor.UIModel.Columns;

namespace ElvoTor.Messages.Columns
{
    /// <summary>
    /// Sent when the columns of a list have been changed.
    /// </summary>
    public class ColumnsChangedMessage : MessageBase
    {
        public ColumnsChangedMessage(ColumnsDataModel columnsDataModel)
        {
            ColumnsDataModel = columnsDataModel;
        }

        public ColumnsDataModel ColumnsDataModel { get; private set; }
    }
}
