/*
 * Gathers four schedule settings from the constructor: a design mode, a flag allowing advanced
 * schedules, a schedule mode and schedule data held as an untyped object that callers must cast.
 */
using ElvoTor.Managers.Parameters.DataModel;
using ElvoTor.Types.Schedules;

namespace ElvoTor.Parameters.KeySchedules
{
    public class SetupKeyScheduleParameter : ParameterBase
    {
        public SetupKeyScheduleParameter(KeyScheduleDesignMode designMode, bool allowAdvancedSchedule, KeyScheduleMode scheduleMode, object scheduleData)
        {
            DesignMode = designMode;
            AllowAdvancedSchedule = allowAdvancedSchedule;
            ScheduleMode = scheduleMode;
            ScheduleData = scheduleData;
        }

        /// <summary>
        /// Unlike the other parameters here, these setters are public, so any caller can change the
        /// values after construction.
        /// </summary>
        public KeyScheduleDesignMode DesignMode { get; set; }
        public bool AllowAdvancedSchedule { get; set; }
        public KeyScheduleMode ScheduleMode { get; set; }
        public object ScheduleData { get; set; }
    }
}
