using ElvoTor.DataModel.Lists.KeyList;
using ElvoTor.Managers.Parameters.DataModel;

namespace ElvoTor.Parameters.Keys
{
    /// <summary>
    /// Opens the schedule card of the key of the given key list row.
    /// </summary>
    public class ShowKeyScheduleCardParameter : ParameterBase
    {
        public ShowKeyScheduleCardParameter(KeyListItemElectronicKeyAdapter keyListItemElectronicKeyAdapter)
        {
            KeyListItemElectronicKeyAdapter = keyListItemElectronicKeyAdapter;
        }

        public KeyListItemElectronicKeyAdapter KeyListItemElectronicKeyAdapter { get; private set; }
    }
}
