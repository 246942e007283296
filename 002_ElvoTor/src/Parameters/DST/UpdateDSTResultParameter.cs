using ElvoTor.Managers.Parameters.DataModel;

namespace ElvoTor.Parameters.DST
{
    /// <summary>
    /// Whether the daylight saving time update succeeded.
    /// </summary>
    public class UpdateDSTResultParameter : ParameterBase
    {
        public UpdateDSTResultParameter(bool success)
        {
            Success = success;
        }

        public bool Success { get; private set; }
    }
}
