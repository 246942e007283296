using ElvoTor.Managers.Parameters.DataModel;

namespace ElvoTor.Parameters.MigrateImportRestore
{
    /// <summary>
    /// Whether the support code typed was correct.
    /// </summary>
    public class SupportCodeParameter : ParameterBase
    {
        public SupportCodeParameter(bool correct)
        {
            Correct = correct;
        }

        public bool Correct { get; private set; }
    }
}
