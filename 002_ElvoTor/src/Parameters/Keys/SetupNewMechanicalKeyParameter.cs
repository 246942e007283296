using ElvoTor.Managers.Parameters.DataModel;

namespace ElvoTor.Parameters.Keys
{
    /// <summary>
    /// Opens the new mechanical key card under the given key line.
    /// </summary>
    public class SetupNewMechanicalKeyParameter : ParameterBase
    {
        public SetupNewMechanicalKeyParameter(int idKeyLine)
        {
            IDKeyLine = idKeyLine;
        }

        public int IDKeyLine { get; private set; }
    }
}
