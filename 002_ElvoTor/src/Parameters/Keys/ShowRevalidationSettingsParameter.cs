using ElvoTor.DataModel;
using ElvoTor.Managers.Parameters.DataModel;

namespace ElvoTor.Parameters.Keys
{
    /// <summary>
    /// Opens the revalidation settings of the given key.
    /// </summary>
    public class ShowRevalidationSettingsParameter : ParameterBase
    {
        public ShowRevalidationSettingsParameter(ElectronicKey electronicKey)
        {
            ElectronicKey = electronicKey;
        }

        public ElectronicKey ElectronicKey { get; private set; }
    }
}
