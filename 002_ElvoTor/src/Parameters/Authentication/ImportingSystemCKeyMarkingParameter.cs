using ElvoTor.Managers.Parameters.DataModel;

namespace ElvoTor.Parameters.Authentication
{
    /// <summary>
    /// Marking of the C-Key asked for while a system is imported.
    /// </summary>
    public class ImportingSystemCKeyMarkingParameter : ParameterBase
    {
        public ImportingSystemCKeyMarkingParameter(string cKeyMarking)
        {
            CKeyMarking = cKeyMarking;
        }

        public string CKeyMarking { get; private set; }
    }
}
