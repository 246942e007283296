/*
 * Represents one opening window that can span days, from FromDayOfWeek at FromTime to ToDayOfWeek
 * at ToTime. The setters call Changed only on a real change. CloneEntity builds its copy by
 * running AssignEntity on a fresh slot, and Compare checks the four values for equality. Nothing
 * here requires From to come before To or the times to be set.
 */
using System;

using ElvoTor.Types.Schedules;
using ElvoTor.Utils.Base;

namespace ElvoTor.DataModel.SubModel.Schedules
{
    /// <summary>
    /// One slot of an advanced schedule: the key opens from a day and time to a day and time.
    /// </summary>
    [Serializable]
    public class KeyAdvancedScheduleSlot : PropertyChangedNotifier
    {
        private ScheduleDayOfWeek _FromDayOfWeek;
        /// <summary>
        /// Null means no time is chosen; two nulls count as equal both in the setters and in
        /// Compare.
        /// </summary>
        private DateTime? _FromTime;
        private ScheduleDayOfWeek _ToDayOfWeek;
        private DateTime? _ToTime;

        public ScheduleDayOfWeek FromDayOfWeek
        {
            get { return _FromDayOfWeek; }
            set
            {
                if (_FromDayOfWeek == value)
                    return;
                _FromDayOfWeek = value;
                Changed(nameof(FromDayOfWeek));
            }
        }

        public DateTime? FromTime
        {
            get { return _FromTime; }
            set
            {
                if (_FromTime == value)
                    return;
                _FromTime = value;
                Changed(nameof(FromTime));
            }
        }

        public ScheduleDayOfWeek ToDayOfWeek
        {
            get { return _ToDayOfWeek; }
            set
            {
                if (_ToDayOfWeek == value)
                    return;
                _ToDayOfWeek = value;
                Changed(nameof(ToDayOfWeek));
            }
        }

        public DateTime? ToTime
        {
            get { return _ToTime; }
            set
            {
                if (_ToTime == value)
                    return;
                _ToTime = value;
                Changed(nameof(ToTime));
            }
        }

        public KeyAdvancedScheduleSlot CloneEntity()
        {
            KeyAdvancedScheduleSlot entity = new KeyAdvancedScheduleSlot();
            // The copy goes through the setters, so the new slot calls Changed for each value that
            // differs from its defaults.
            entity.AssignEntity(this);
            return entity;
        }

        /// <summary>
        /// Throws NullReferenceException when slot is null. Assigning a slot to itself changes
        /// nothing and calls no Changed.
        /// </summary>
        public void AssignEntity(KeyAdvancedScheduleSlot slot)
        {
            FromDayOfWeek = slot.FromDayOfWeek;
            FromTime = slot.FromTime;
            ToDayOfWeek = slot.ToDayOfWeek;
            ToTime = slot.ToTime;
        }

        /// <summary>
        /// Compares values, not references, and throws NullReferenceException if either argument is
        /// null. DateTime == compares ticks only, so equal times of a different Kind still match.
        /// </summary>
        public static bool Compare(KeyAdvancedScheduleSlot slot1, KeyAdvancedScheduleSlot slot2)
        {
            return slot1.FromDayOfWeek == slot2.FromDayOfWeek && slot1.FromTime == slot2.FromTime
                && slot1.ToDayOfWeek == slot2.ToDayOfWeek && slot1.ToTime == slot2.ToTime;
        }

        /// <summary>
        /// Announces every property again, so bound views read them anew.
        /// </summary>
        public void RefreshBindings()
        {
            Changed(nameof(FromDayOfWeek));
            Changed(nameof(FromTime));
            Changed(nameof(ToDayOfWeek));
            Changed(nameof(ToTime));
        }
    }
}
