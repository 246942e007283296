using ElvoTor.DataModel.SubModel.Schedules;
using ElvoTor.Types.Schedules;
using System.IO;
using System.Xml.Serialization;

namespace ElvoTor.Transceivers.DatabaseTransceivers
{
    /// <summary>
    /// Turns the schedule of a key or of a schedule template into the bytes stored with it and back:
    /// the schedule that its mode names, written as XML.
    /// </summary>
    public static class ScheduleDataParser
    {
        #region Public methods
        /// <summary>
        /// A mode with no schedule, or no schedule data, gives null.
        /// </summary>
        public static byte[] DataToRaw(KeyScheduleMode scheduleMode, object scheduleData)
        {
            XmlSerializer serializer = getSerializer(scheduleMode);
            if (serializer == null || scheduleData == null)
            {
                return null;
            }

            using (MemoryStream stream = new MemoryStream())
            {
                serializer.Serialize(stream, scheduleData);
                return stream.ToArray();
            }
        }

        /// <summary>
        /// Null or empty data, or a mode with no schedule, gives null.
        /// </summary>
        public static object RawToData(KeyScheduleMode scheduleMode, byte[] raw)
        {
            XmlSerializer serializer = getSerializer(scheduleMode);
            if (serializer == null || raw == null || raw.Length == 0)
            {
                return null;
            }

            using (MemoryStream stream = new MemoryStream(raw))
            {
                return serializer.Deserialize(stream);
            }
        }
        #endregion

        #region Private methods
        private static XmlSerializer getSerializer(KeyScheduleMode scheduleMode)
        {
            switch (scheduleMode)
            {
                case KeyScheduleMode.Standard:
                    return new XmlSerializer(typeof(KeyStandardSchedule));
                case KeyScheduleMode.Advanced:
                    return new XmlSerializer(typeof(KeyAdvancedSchedule));
                default:
                    return null;
            }
        }
        #endregion
    }
}
