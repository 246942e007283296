using System;
using ElvoTor.DataModel.SubModel.Schedules;
using ElvoTor.Types.Schedules;

namespace ElvoTor.Utils.Keys
{
    /// <summary>
    /// Builds and converts the schedules of electronic keys.
    /// </summary>
    public class KeyScheduleUtils
    {
        #region Public methods

        /// <summary>
        /// A standard schedule that opens every day, all day long.
        /// </summary>
        public KeyStandardSchedule CreateFullAccessStandardSchedule()
        {
            KeyStandardSchedule schedule = new KeyStandardSchedule();
            foreach (KeyStandardScheduleDay day in GetDays(schedule))
            {
                day.Enabled = true;
                day.FromTime = DateTime.MinValue;
                day.ToTime = DateTime.MinValue.AddDays(1).AddMinutes(-1);
            }

            return schedule;
        }

        /// <summary>
        /// An empty slot, written over the key's unused advanced schedule slots.
        /// </summary>
        public KeyAdvancedScheduleSlot CreateNullKeyAdvancedScheduleSlot()
        {
            return new KeyAdvancedScheduleSlot();
        }

        /// <summary>
        /// One advanced slot per enabled day of the standard schedule, from and to that day's times.
        /// </summary>
        public KeyAdvancedSchedule SimulateKeyStandardScheduleForKeyAdvancedSchedule(KeyStandardSchedule standardSchedule)
        {
            KeyAdvancedSchedule advancedSchedule = new KeyAdvancedSchedule();
            KeyStandardScheduleDay[] days = GetDays(standardSchedule);
            for (int i = 0; i < days.Length; i++)
            {
                if (!days[i].Enabled)
                {
                    continue;
                }

                KeyAdvancedScheduleSlot slot = new KeyAdvancedScheduleSlot();
                slot.FromDayOfWeek = (ScheduleDayOfWeek)i;
                slot.FromTime = days[i].FromTime;
                slot.ToDayOfWeek = (ScheduleDayOfWeek)i;
                slot.ToTime = days[i].ToTime;
                advancedSchedule.Slots.Add(slot);
            }

            return advancedSchedule;
        }

        /// <summary>
        /// Empties the schedule data in place, as stored for the given mode.
        /// </summary>
        public void CleanScheduleData(KeyScheduleMode scheduleMode, object scheduleData)
        {
            if (scheduleMode == KeyScheduleMode.Advanced && scheduleData is KeyAdvancedSchedule advancedSchedule)
            {
                advancedSchedule.Slots.Clear();
            }
            else if (scheduleData is KeyStandardSchedule standardSchedule)
            {
                foreach (KeyStandardScheduleDay day in GetDays(standardSchedule))
                {
                    day.Enabled = false;
                    day.FromTime = null;
                    day.ToTime = null;
                }
            }
        }

        #endregion

        #region Private methods

        private static KeyStandardScheduleDay[] GetDays(KeyStandardSchedule schedule)
        {
            return new[] { schedule.Monday, schedule.Tuesday, schedule.Wednesday, schedule.Thursday, schedule.Friday, schedule.Saturday, schedule.Sunday };
        }

        #endregion
    }
}
