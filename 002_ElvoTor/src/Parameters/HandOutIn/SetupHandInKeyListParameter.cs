using ElvoTor.Managers.Parameters.DataModel;
using System.Collections.Generic;

namespace ElvoTor.Parameters.HandOutIn
{
    /// <summary>
    /// Person whose keys are listed for hand-in, and the keys to list.
    /// </summary>
    public class SetupHandInKeyListParameter : ParameterBase
    {
        public SetupHandInKeyListParameter(int idPerson, List<object> keys)
        {
            IDPerson = idPerson;
            Keys = keys;
        }

        public int IDPerson { get; private set; }
        public List<object> Keys { get; private set; }
    }
}
