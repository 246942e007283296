using ElvoTor.DataModel;
using ElvoTor.Managers.Parameters.DataModel;

namespace ElvoTor.Parameters.Cards
{
    /// <summary>
    /// Opens the duplicate record view for the given person.
    /// </summary>
    public class SetupDuplicateRecordParameter : ParameterBase
    {
        public SetupDuplicateRecordParameter(Person person)
        {
            Person = person;
        }

        public Person Person { get; private set; }
    }
}
