/*
 * ParameterBase that carries four import counts, fixed by the constructor and read-only
 * afterwards.
 */
using ElvoTor.Managers.Parameters.DataModel;

namespace ElvoTor.Parameters.Cards
{
    /// <summary>
    /// Counts of persons skipped, invalid, created and overwritten by an import.
    /// </summary>
    public class ImportPersonsResultParameter : ParameterBase
    {
        public ImportPersonsResultParameter(int skippedPersons, int invalidPersons, int newPersons, int overwrittenPersons)
        {
            // Counts are stored as given; nothing checks that they are non-negative or that they
            // add up to any total.
            SkippedPersons = skippedPersons;
            InvalidPersons = invalidPersons;
            NewPersons = newPersons;
            OverwrittenPersons = overwrittenPersons;
        }

        public int SkippedPersons { get; private set; }
        public int InvalidPersons { get; private set; }
        public int NewPersons { get; private set; }
        public int OverwrittenPersons { get; private set; }
    }
}
