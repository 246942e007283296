/*
 * Keeps seven KeyStandardScheduleDay objects behind private setters, so only the constructor and
 * CloneEntity ever replace them; callers change a day by editing its properties. CloneEntity makes
 * a deep copy that shares no day with the original. HasInformation reports whether any day is
 * enabled.
 */
using System;

using ElvoTor.Utils.Base;

namespace ElvoTor.DataModel.SubModel.Schedules
{
    /// <summary>
    /// Weekly schedule of a key: one entry per day of the week.
    /// </summary>
    [Serializable]
    public class KeyStandardSchedule : PropertyChangedNotifier
    {
        public KeyStandardSchedule()
        {
            Monday = new KeyStandardScheduleDay();
            Tuesday = new KeyStandardScheduleDay();
            Wednesday = new KeyStandardScheduleDay();
            Thursday = new KeyStandardScheduleDay();
            Friday = new KeyStandardScheduleDay();
            Saturday = new KeyStandardScheduleDay();
            Sunday = new KeyStandardScheduleDay();
        }

        public KeyStandardScheduleDay Monday { get; private set; }
        public KeyStandardScheduleDay Tuesday { get; private set; }
        public KeyStandardScheduleDay Wednesday { get; private set; }
        public KeyStandardScheduleDay Thursday { get; private set; }
        public KeyStandardScheduleDay Friday { get; private set; }
        public KeyStandardScheduleDay Saturday { get; private set; }
        public KeyStandardScheduleDay Sunday { get; private set; }

        public KeyStandardSchedule CloneEntity()
        {
            // The constructor already makes seven empty days, which are replaced at once by
            // clones, so the copy never shares a day object with this schedule.
            KeyStandardSchedule entity = new KeyStandardSchedule();
            entity.Monday = Monday.CloneEntity();
            entity.Tuesday = Tuesday.CloneEntity();
            entity.Wednesday = Wednesday.CloneEntity();
            entity.Thursday = Thursday.CloneEntity();
            entity.Friday = Friday.CloneEntity();
            entity.Saturday = Saturday.CloneEntity();
            entity.Sunday = Sunday.CloneEntity();
            return entity;
        }

        /// <summary>
        /// True when the key opens on at least one day.
        /// </summary>
        public bool HasInformation()
        {
            // Only the Enabled flags count. A day with times set but Enabled false adds nothing,
            // and an enabled day with null times still makes the result true.
            return Monday.Enabled || Tuesday.Enabled || Wednesday.Enabled || Thursday.Enabled || Friday.Enabled || Saturday.Enabled || Sunday.Enabled;
        }
    }
}
