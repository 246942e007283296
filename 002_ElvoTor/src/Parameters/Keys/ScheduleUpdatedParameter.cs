using ElvoTor.Managers.Parameters.DataModel;

namespace ElvoTor.Parameters.Keys
{
    /// <summary>
    /// Left when the key schedule card has saved the schedule.
    /// </summary>
    public class ScheduleUpdatedParameter : ParameterBase
    {
        public ScheduleUpdatedParameter()
        {
        }
    }
}
