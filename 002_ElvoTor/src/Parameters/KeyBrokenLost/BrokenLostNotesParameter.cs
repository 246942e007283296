/*
 * Holds the notes string from the constructor; null or empty text is kept as given, unchecked.
 */
using ElvoTor.Managers.Parameters.DataModel;

namespace ElvoTor.Parameters.KeyBrokenLost
{
    public class BrokenLostNotesParameter : ParameterBase
    {
        public BrokenLostNotesParameter(string notes)
        {
            Notes = notes;
        }

        public string Notes { get; internal set; }
    }
}
