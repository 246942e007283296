using ElvoTor.Managers.Parameters.DataModel;

namespace ElvoTor.Parameters.Keys
{
    /// <summary>
    /// Key line a mechanical key has left and the one it has joined.
    /// </summary>
    public class MechanicalKeyChangedFromKeyLineParameter : ParameterBase
    {
        public MechanicalKeyChangedFromKeyLineParameter(int idOldKeyLine, int idNewKeyLine)
        {
            IDOldKeyLine = idOldKeyLine;
            IDNewKeyLine = idNewKeyLine;
        }

        public int IDOldKeyLine { get; private set; }
        public int IDNewKeyLine { get; private set; }
    }
}
