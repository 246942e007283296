/*
 * ParameterBase that holds the chosen options as separate flags plus a new number, all fixed by
 * the constructor.
 */
using ElvoTor.Managers.Parameters.DataModel;

namespace ElvoTor.Parameters.Cards
{
    /// <summary>
    /// Choice made for a person whose number already exists.
    /// </summary>
    public class SelectedOptionsDuplicateRecordParameter : ParameterBase
    {
        public SelectedOptionsDuplicateRecordParameter(bool canceled, bool skip, bool overwrite, bool edit, bool applyToAll, string newNumber)
        {
            // The flags are independent: nothing stops more than one of Canceled, Skip, Overwrite
            // and Edit from being true, so the reader decides which one takes effect.
            Canceled = canceled;
            Skip = skip;
            Overwrite = overwrite;
            Edit = edit;
            ApplyToAll = applyToAll;
            NewNumber = newNumber;
        }

        public bool Canceled { get; private set; }
        public bool Skip { get; private set; }
        public bool Overwrite { get; private set; }
        public bool Edit { get; private set; }
        public bool ApplyToAll { get; private set; }
        public string NewNumber { get; private set; }
    }
}
