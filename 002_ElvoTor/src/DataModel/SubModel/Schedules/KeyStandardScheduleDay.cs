/*
 * Holds one day's Enabled flag and an optional from time and to time; each setter calls Changed
 * only when the value differs.
 */
using System;

using ElvoTor.Utils.Base;

namespace ElvoTor.DataModel.SubModel.Schedules
{
    /// <summary>
    /// One day of a standard schedule: whether the key opens on that day, and from and to which
    /// time.
    /// </summary>
    [Serializable]
    public class KeyStandardScheduleDay : PropertyChangedNotifier
    {
        private bool _Enabled;
        /// <summary>
        /// The times are kept when Enabled is false, and nothing checks that FromTime comes before
        /// ToTime.
        /// </summary>
        private DateTime? _FromTime;
        private DateTime? _ToTime;

        public bool Enabled
        {
            get { return _Enabled; }
            set
            {
                if (_Enabled == value)
                    return;
                _Enabled = value;
                Changed(nameof(Enabled));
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

        public KeyStandardScheduleDay CloneEntity()
        {
            // The initializer runs the setters, so the copy calls Changed for each non-default
            // value; the values themselves are copied, since bool and DateTime? are value types.
            return new KeyStandardScheduleDay() { Enabled = Enabled, FromTime = FromTime, ToTime = ToTime };
        }
    }
}
