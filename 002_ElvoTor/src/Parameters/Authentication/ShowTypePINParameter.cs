using ElvoTor.Managers.Parameters.DataModel;

namespace ElvoTor.Parameters.Authentication
{
    /// <summary>
    /// Opens the type PIN view for the given system and C-Key.
    /// </summary>
    public class ShowTypePINParameter : ParameterBase
    {
        public ShowTypePINParameter(string systemNumber, bool isApproverUser, string cKeyMarking)
        {
            SystemNumber = systemNumber;
            IsApproverUser = isApproverUser;
            CKeyMarking = cKeyMarking;
        }

        public string SystemNumber { get; private set; }
        public bool IsApproverUser { get; private set; }
        public string CKeyMarking { get; private set; }
    }
}
