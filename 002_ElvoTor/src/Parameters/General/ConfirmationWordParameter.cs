using ElvoTor.Managers.Parameters.DataModel;

namespace ElvoTor.Parameters.General
{
    /// <summary>
    /// Word that the user has to type to confirm.
    /// </summary>
    public class ConfirmationWordParameter : ParameterBase
    {
        public ConfirmationWordParameter(string word)
        {
            Word = word;
        }

        public string Word { get; private set; }
    }
}
