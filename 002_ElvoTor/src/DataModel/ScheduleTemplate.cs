/*
 * Stores a named, annotated schedule as a mode plus an untyped payload. ScheduleData starts as an
 * empty KeyStandardSchedule whatever ScheduleMode holds, and nothing in this class keeps the two
 * matching. Each setter calls Changed only when the value actually differs from the stored one.
 */
using ElvoTor.DataModel.Base;
using ElvoTor.DataModel.SubModel.Schedules;
using ElvoTor.Types.Schedules;

namespace ElvoTor.DataModel
{
    /// <summary>
    /// Named key schedule that keys can copy.
    /// </summary>
    public class ScheduleTemplate : SystemIndexedEntity<int>
    {
        private string _name = "";
        private string _notes = "";
        private KeyScheduleMode _scheduleMode;
        /// <summary>
        /// Held as object, so the property accepts an instance of any type, and a reader gets a
        /// schedule type back only through a cast.
        /// </summary>
        private object _scheduleData = new KeyStandardSchedule();

        public ScheduleTemplate() : base()
        {
        }

        public string Name
        {
            get { return _name; }
            set
            {
                if (_name == value)
                    return;
                _name = value;
                Changed(nameof(Name));
            }
        }

        public string Notes
        {
            get { return _notes; }
            set
            {
                if (_notes == value)
                    return;
                _notes = value;
                Changed(nameof(Notes));
            }
        }

        public KeyScheduleMode ScheduleMode
        {
            get { return _scheduleMode; }
            set
            {
                if (_scheduleMode == value)
                    return;
                _scheduleMode = value;
                Changed(nameof(ScheduleMode));
            }
        }

        public object ScheduleData
        {
            get { return _scheduleData; }
            set
            {
                // Here == compares object references, so assigning a separate instance with equal
                // contents still calls Changed, while editing the stored schedule in place calls
                // nothing.
                if (_scheduleData == value)
                    return;
                _scheduleData = value;
                Changed(nameof(ScheduleData));
            }
        }
    }
}
